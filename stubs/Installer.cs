// Stand-in for the printer maker's driver installer, which these machines can't run. Run as
// `<exe> -i PATH -s`, it adds the CUPS queue of the model its package is for (queue name = model
// name; the stubs build puts the model into the exe as the resource "model"), with a device that
// sends the job to the printer stand-in's print port (STUB_PRINT_PORT, on 127.0.0.1). Exit code 0
// on success, lpadmin's exit code on failure.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

public static class Installer
{
    public static int Main(string[] args)
    {
        // PATH, the package folder, is not read: the model comes from the resource.
        string line = string.Join(" ", args);
        if (!line.StartsWith("-i ") || !line.EndsWith("-s"))
        {
            Console.Error.WriteLine("usage: -i PATH -s");
            return 2;
        }
        return AddQueue(PackageModel());
    }

    public static string PackageModel()
    {
        using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("model"))
        using (StreamReader reader = new StreamReader(stream))
        {
            return reader.ReadToEnd().Trim();
        }
    }

    public static int AddQueue(string model)
    {
        string port = Environment.GetEnvironmentVariable("STUB_PRINT_PORT") ?? "9101";
        ProcessStartInfo info = new ProcessStartInfo("lpadmin", "-p \"" + model + "\" -E -v socket://127.0.0.1:" + port + " -m raw");
        info.UseShellExecute = false;
        using (Process process = Process.Start(info))
        {
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}
