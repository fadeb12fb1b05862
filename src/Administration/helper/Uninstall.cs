/*
 * Wraps a native driver-removal library and looks up installed programs in the machine-wide
 * Uninstall registry key, taking a product code out of the uninstall command of a matching entry.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Administration.helper
{
    public class Uninstall
    {
        [DllImport("DriverUninstall.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UnInstallDriver")]
        public extern static int UnInstallDriver(string printername);

        [DllImport("DriverUninstall.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetDriverVersion")]
        public extern static int GetDriverVersion(string strPrinterName, StringBuilder version, int len);

        /// <summary>
        /// Returns the product code between the braces of the matching entry's UninstallString, or
        /// an empty string when none matches.
        /// </summary>
        public static string GetProductCode(string displayName)
        {
            string productCode = string.Empty;
            string uninstallPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";  

            RegistryKey localmachine = Registry.LocalMachine;
            RegistryKey key = localmachine.OpenSubKey(uninstallPath, true);
            // Returns the first subkey, in GetSubKeyNames order, whose DisplayName contains
            // displayName as a case-sensitive substring.
            foreach (string subKeyName in key.GetSubKeyNames())
            {
                RegistryKey subKey = key.OpenSubKey(subKeyName);
                // An entry without DisplayName or UninstallString, or whose uninstall string has
                // no opening brace, throws here, and the empty catch skips it.
                try
                {
                    string name = subKey.GetValue("DisplayName").ToString();
                    if (name.Contains(displayName))
                    {
                        string uninstall = subKey.GetValue("UninstallString").ToString();
                        // For "MsiExec.exe /X{ABC}" the split gives "MsiExec.exe /X", "ABC" and
                        // "", so index 1 is the text between the braces.
                        string[] CutStr = uninstall.Split(new char[2] { '{', '}' });
                        productCode = CutStr[1];
                        return productCode;
                    }
                }
                catch
                {

                }
            }

            return productCode;
        }

        public static void UninstallByProductCode(string productCode)
        {
            Process.Start(productCode);
        }
    }
}
