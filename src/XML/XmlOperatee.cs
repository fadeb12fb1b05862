using System.Configuration;

namespace XML
{
    /// <summary>
    /// 读取程序配置文件(App.config appSettings)
    /// </summary>
    public class XmlOperatee
    {
        /// <summary>
        /// Returns the appSettings value stored under key, or "" when the key is absent.
        /// </summary>
        public static string ReadConfig(string key)
        {
            return ConfigurationManager.AppSettings[key] ?? "";
        }
    }
}
