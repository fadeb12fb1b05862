// Stand-in for Bpmain.exe, the printer maker's silent installer and Bluetooth template tool.
// `-C -R` installs like the installer stand-in (Installer.cs, built into the same exe);
// `-D -PN <model> ... -PP <port> ...` writes the model's template file <model>.BTXML beside the exe
// and prints a line holding 100%.
using System;
using System.IO;
using System.Reflection;

public static class Bpmain
{
    public static int Main(string[] args)
    {
        if (Array.IndexOf(args, "-C") >= 0 && Array.IndexOf(args, "-R") >= 0)
            return Installer.AddQueue(Installer.PackageModel());
        int model = Array.IndexOf(args, "-PN") + 1;
        int port = Array.IndexOf(args, "-PP") + 1;
        if (args.Length > 0 && args[0] == "-D" && model > 0 && port > 0 && model < args.Length && port < args.Length)
        {
            string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string template = Path.Combine(dir, args[model] + ".BTXML");
            File.WriteAllText(template, "<Template Model=\"" + args[model] + "\" Port=\"" + args[port] + "\" />\n");
            Console.WriteLine("Write template " + template + " 100%");
            return 0;
        }
        Console.WriteLine("Bpmain: unknown arguments");
        return 2;
    }
}
