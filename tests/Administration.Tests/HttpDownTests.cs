/*
 * Tests HttpDown's download helpers against a loopback HTTP server that this class starts. Serve
 * answers a fixed number of requests on a background thread and then stops; its file overload maps
 * each request path to a named byte array or to 404. InstallerPackage compiles a small exe that
 * writes its arguments to args.txt and exits with a chosen code, then wraps it in a password zip.
 * The test can then check both how the installer was started and that its exit code decides what
 * HttpDown returns.
 */
using Administration.helper;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.CSharp;
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Administration.Tests
{
    public class HttpDownTests : AppBaseTest
    {
        /// <summary>
        /// Answers the given number of requests on a loopback listener, each with answer's bytes.
        /// </summary>
        internal static string Serve(int requests, Func<HttpListenerContext, byte[]> answer)
        {
            // Port 0 makes the system choose a free port, read back from LocalEndpoint; the probe
            // is stopped so HttpListener can bind that same port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string prefix = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                // Exactly requests contexts are answered before the listener stops, so the count
                // must match the test's calls: the test at 725 passes 5 for ok, bad, missing, bt
                // and update.
                for (int i = 0; i < requests; i++)
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] body = answer(context);
                    context.Response.ContentLength64 = body.Length;
                    // KeepAlive false closes each connection after its response.
                    context.Response.KeepAlive = false;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                listener.Stop();
            }) { IsBackground = true }.Start();
            return prefix;
        }

        /// <summary>
        /// Serves the given files; any other name gets 404.
        /// </summary>
        internal static string Serve(int requests, params Tuple<string, byte[]>[] files)
        {
            return Serve(requests, context =>
            {
                // The match is on the URL's absolute path, so the name "ok.zip" answers only
                // /ok.zip.
                Tuple<string, byte[]> file = Array.Find(files, f => "/" + f.Item1 == context.Request.Url.AbsolutePath);
                if (file != null)
                    return file.Item2;
                context.Response.StatusCode = 404;
                return new byte[0];
            });
        }

        /// <summary>
        /// A password zip holding the installer, as setup.exe or under the given name.
        /// </summary>
        internal static byte[] InstallerPackage(int exitCode, string name = "setup.exe")
        {
            using (MemoryStream memory = new MemoryStream())
            {
                using (ZipOutputStream zip = new ZipOutputStream(memory))
                {
                    zip.Password = "mysofware";
                    zip.PutNextEntry(new ZipEntry(name));
                    byte[] bytes = Installer(exitCode);
                    zip.Write(bytes, 0, bytes.Length);
                }
                // ToArray is read after the zip stream is disposed, which writes the zip's end
                // records; MemoryStream.ToArray still works on a closed stream.
                return memory.ToArray();
            }
        }

        /// <summary>
        /// An exe that records its arguments, joined by "|", beside itself, prints "100%" as
        /// Bpmain.exe does when done, and exits with exitCode.
        /// </summary>
        private static byte[] Installer(int exitCode)
        {
            // Each exit code gets its own exe in the temp folder, so exit codes 0 and 3 compile to
            // separate files.
            string exe = Path.Combine(Path.GetTempPath(), "setup" + exitCode + ".exe");
            CompilerParameters parameters = new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe };
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters,
                "class Setup { static int Main(string[] a) { System.IO.File.WriteAllText(" +
                "System.AppDomain.CurrentDomain.BaseDirectory + \"/args.txt\", string.Join(\"|\", a)); System.Console.Write(\"100%\"); return " + exitCode + "; } }");
            // A compile error fails the test here instead of surfacing later as a missing file.
            Assert.Empty(results.Errors);
            return File.ReadAllBytes(exe);
        }

        [Fact]
        public void HttpDownloadExtractsThePackageAndTheInstallersExitCodeDecides()
        {
            // The program may be installed in a folder whose path has a space.
            string programFolder = AppDomain.CurrentDomain.BaseDirectory;
            // The base directory becomes a temp folder whose name has a space; the finally block
            // puts the program folder back.
            SetBaseDirectory(Path.Combine(Path.GetTempPath(), "app folder"));
            try
            {
                string down = AppDomain.CurrentDomain.BaseDirectory + "down/";
                byte[] update = Installer(0);
                string url = Serve(5, Tuple.Create("ok.zip", InstallerPackage(0)), Tuple.Create("bad.zip", InstallerPackage(3)),
                    Tuple.Create("update.exe", update), Tuple.Create("bt.zip", InstallerPackage(0, "Bpmain.exe")));

                Assert.True(HttpDown.HttpDownload(url + "ok.zip"));
                Assert.True(File.Exists(down + "setup.exe"));
                // The path with a space must reach the installer as one argument between -i and
                // -s, with the trailing backslash the program adds.
                Assert.Equal("-i|" + AppDomain.CurrentDomain.BaseDirectory + "down\\|-s", File.ReadAllText(down + "args.txt"));

                // bad.zip's installer exits with 3, and missing.zip gets a 404; both must give
                // false.
                Assert.False(HttpDown.HttpDownload(url + "bad.zip"));
                Assert.False(HttpDown.HttpDownload(url + "missing.zip"));

                // Bluetooth: cmd.exe runs Bpmain.exe from the package's own folder down\0\.
                string model = "BT-1";
                // model goes in as "BT-1" by ref and comes back as the template file's name.
                Assert.True(HttpDown.HttpDownloadBluetooth(url + "bt.zip", "COM5", ref model));
                Assert.Equal("BT-1.BTXML", model);
                // args.txt lands in down/0 because the packaged Bpmain.exe runs from there;
                // StartsWith leaves the arguments after COM5 unchecked.
                Assert.StartsWith("-D|-PN|BT-1|oppn|BT-1|-PP|COM5|", File.ReadAllText(down + "0/args.txt"));

                Assert.True(HttpDown.HttpDownloadUpdate(url + "update.exe"));
                // The update exe must be stored byte for byte, without unpacking.
                Assert.Equal(update, File.ReadAllBytes(down + "update.exe"));
            }
            finally
            {
                SetBaseDirectory(programFolder);
            }
        }
    }
}
