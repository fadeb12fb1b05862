/*
 * Holds the screen texts and the default language as public static strings, each filled by
 * XmlOperatee.ReadConfig. The values are read once, when the class is first initialized, so later
 * configuration changes are not picked up. Other code, such as MainForm, reads the fields
 * directly.
 */
using XML;

namespace Administration.helper
{
    /// <summary>
    /// Texts of the printer management screens, each read from configuration by the key matching
    /// its field name.
    /// </summary>
    public class language
    {
        /// <summary>
        /// The key strings are typed out separately from the field names, so renaming a field
        /// leaves its lookup key unchanged, while editing the key string changes which entry is
        /// read.
        /// </summary>
        public static string RunAsAdmin = XmlOperatee.ReadConfig("RunAsAdmin");
        public static string ErrorMsg1 = XmlOperatee.ReadConfig("ErrorMsg1");
        public static string ErrorMsg3 = XmlOperatee.ReadConfig("ErrorMsg3");
        public static string BlueToothError = XmlOperatee.ReadConfig("BlueToothError");
        public static string Name = XmlOperatee.ReadConfig("Name");
        public static string Status = XmlOperatee.ReadConfig("Status");
        public static string Version = XmlOperatee.ReadConfig("Version");
        public static string Description = XmlOperatee.ReadConfig("Description");
        public static string Action = XmlOperatee.ReadConfig("Action");
        public static string Installing = XmlOperatee.ReadConfig("Installing");
        public static string InstallationFailure = XmlOperatee.ReadConfig("InstallationFailure");
        /// <summary>
        /// MainForm puts this text into the State of every installed-driver row.
        /// </summary>
        public static string SuccessfulInstallation = XmlOperatee.ReadConfig("SuccessfulInstallation");
        public static string UnpluggingUSB = XmlOperatee.ReadConfig("UnpluggingUSB");
        public static string Uninstallint = XmlOperatee.ReadConfig("Uninstallint");
        public static string UninstallingWill = XmlOperatee.ReadConfig("UninstallingWill");
        public static string UninstallSuccessful = XmlOperatee.ReadConfig("UninstallSuccessful");
        public static string UninstallFailed = XmlOperatee.ReadConfig("UninstallFailed");
        public static string Unloaded = XmlOperatee.ReadConfig("Unloaded");
        public static string Renew = XmlOperatee.ReadConfig("Renew");
        public static string Uninstall = XmlOperatee.ReadConfig("Uninstall");
        public static string Install = XmlOperatee.ReadConfig("Install");
        public static string PrintTestPage = XmlOperatee.ReadConfig("PrintTestPage");
        public static string TestPageMsg1 = XmlOperatee.ReadConfig("TestPageMsg1");
        public static string TestPageMsg2 = XmlOperatee.ReadConfig("TestPageMsg2");
        public static string TestPageMsg3 = XmlOperatee.ReadConfig("TestPageMsg3");
        public static string Skip = XmlOperatee.ReadConfig("Skip");
        public static string Next = XmlOperatee.ReadConfig("Next");
        public static string Knows = XmlOperatee.ReadConfig("Knows");
    }

    /// <summary>
    /// Kept apart from language; MainForm passes _DefaultLanguage as the language argument when it
    /// opens the sign-in dialog.
    /// </summary>
    public class Default
    {
        /// <summary>
        /// 默认语言
        /// </summary>
        public static string _DefaultLanguage = XmlOperatee.ReadConfig("_DefaultLanguage");
    }
}
