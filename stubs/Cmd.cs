// Stand-in for Windows' cmd.exe: reads command lines from standard input, runs each (a Windows
// path in the program's name is mapped to '/') and copies its output to its own, stops at `exit`.
using System;
using System.Diagnostics;

public static class Cmd
{
    public static int Main()
    {
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "")
                continue;
            if (line.Equals("exit", StringComparison.OrdinalIgnoreCase))
                break;
            string program, arguments;
            if (line.StartsWith("\""))
            {
                int end = line.IndexOf('"', 1);
                program = line.Substring(1, end - 1);
                arguments = line.Substring(end + 1).Trim();
            }
            else
            {
                int space = line.IndexOf(' ');
                program = space < 0 ? line : line.Substring(0, space);
                arguments = space < 0 ? "" : line.Substring(space + 1);
            }
            ProcessStartInfo info = new ProcessStartInfo(program.Replace('\\', '/'), arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            try
            {
                using (Process process = Process.Start(info))
                {
                    Console.Write(process.StandardOutput.ReadToEnd());
                    process.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("'" + program + "' could not be run: " + ex.Message);
            }
        }
        return 0;
    }
}
