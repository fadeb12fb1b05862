using Administration.Controls;
using Administration.helper;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Administration.Tests
{
    /// <summary>
    /// The rows of the Printer management and Driver installation pages, clicked as a user does.
    /// </summary>
    public class RowTests : AppBaseTest
    {
        /// <summary>
        /// Shows row in a form, clicks its button and lets the form run until the state label
        /// leaves busy; returns the label's text. The form stays open.
        /// </summary>
        private static string Click(UserControl row, string button, string busy)
        {
            Form form = new Form();
            form.Controls.Add(row);
            form.Show();
            ((Button)Find(row, button)).PerformClick();
            Control state = Find(row, "TxtState");
            for (int i = 0; i < 1500 && state.Text == busy; i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return state.Text;
        }

        private static Control Find(Control row, string name)
        {
            return row.Controls.Find(name, true)[0];
        }

        private static void Run(string program, string arguments)
        {
            Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false }).WaitForExit();
        }

        [Fact]
        public void InstallShowsTheOutcomeAndCanBeTriedAgainAfterAFailure()
        {
            string url = HttpDownTests.Serve(1, Tuple.Create("POS-T.zip", HttpDownTests.InstallerPackage(0)));
            PrinterManagement_Download row = new PrinterManagement_Download { Model = "POS-T", Url = url + "POS-T.zip", SilentUrl = "" };
            Assert.Equal("Installed", Click(row, "BtnInstall", "Installing"));

            // A model listed without a download address.
            PrinterManagement_Download bare = new PrinterManagement_Download { Model = "POS-U", Url = "", SilentUrl = "" };
            Assert.Equal("Installation failed", Click(bare, "BtnInstall", "Installing"));
            Assert.True(Find(bare, "BtnInstall").Visible);
        }

        [Fact]
        public void ReinstallShowsTheOutcomeAndCanBeTriedAgainAfterAFailure()
        {
            string url = HttpDownTests.Serve(1, Tuple.Create("POS-T.cab", HttpDownTests.InstallerPackage(0)));
            DriverInstallation_WasInstalled row = new DriverInstallation_WasInstalled { Model = "POS-T", Url = url + "POS-T.cab", SilentUrl = "" };
            Assert.Equal("Installed", Click(row, "BtnRenew", "Installing"));

            // A queue that the printers file does not list gets no download address.
            DriverInstallation_WasInstalled other = new DriverInstallation_WasInstalled { Model = "Other", Url = "", SilentUrl = "" };
            Assert.Equal("Installation failed", Click(other, "BtnRenew", "Installing"));
            Assert.True(Find(other, "BtnRenew").Visible);
        }

        [Fact]
        public void UninstallRemovesTheQueueOrShowsThatItStays()
        {
            Run("lpadmin", "-p Uninstall-Test -E -v socket://127.0.0.1:9 -m raw");

            // A removal that fails: the lpadmin that the uninstall stand-in runs exits with 1.
            string bin = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(bin);
            File.WriteAllText(Path.Combine(bin, "lpadmin"), "#!/bin/sh\nexit 1\n");
            Run("chmod", "+x " + Path.Combine(bin, "lpadmin"));
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                Assert.Equal("Uninstall failed", Click(new DriverInstallation_WasInstalled { Model = "Uninstall-Test" }, "BtnUnload", "Uninstalling"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }

            Assert.Equal("Uninstalled", Click(new DriverInstallation_WasInstalled { Model = "Uninstall-Test" }, "BtnUnload", "Uninstalling"));
            Assert.DoesNotContain("Uninstall-Test", Public.InitLocalprinter());
        }
    }
}
