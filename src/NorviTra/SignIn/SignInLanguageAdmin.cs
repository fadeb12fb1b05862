/*
 * Reads and writes single values in an XML file, addressed by an XPath relative to the root
 * element, and maps a language name to a file name. Read and updateinfo each load the file from
 * disk on every call and set XmlResolver to null so no external resources are fetched. Every
 * exception is caught, and only its message is logged through SimpleLog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using Administration.helper;
using System.Security.Cryptography;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorviTra.SignIn;
namespace NorviTra.SignIn
{
    public class SignInLanguageAdmin
    {
        public static string _DefaultLanguage;
        /// <summary>
        /// Returns "" on any failure: a missing file, a node not found (the null node throws on
        /// access), a missing attribute, or a null attribute name. An empty attribute name returns
        /// the element's text instead.
        /// </summary>
        public static string Read(string path, string node, string attribute)
        {
            string returnValue = "";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(path);
                XmlNode xn = doc.DocumentElement.SelectSingleNode(node);
                returnValue = (attribute.Equals("")) ? xn.InnerText : xn.Attributes[attribute].Value;
            }
            catch (Exception ex)
            {
                SimpleLog.Log(ex.Message);
            }

            return returnValue;
        }
        /// <summary>
        /// Setting InnerText replaces all child content of the node. If the node is missing, the
        /// exception comes before Save, so the file is left as it was.
        /// </summary>
        public static void updateinfo(string path, string node, string attribute, string value)
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.Load(path);
                XmlNode xn = xmldoc.DocumentElement.SelectSingleNode(node);
                xn.InnerText = value;
                xmldoc.Save(path);
            }
            catch (Exception ex)
            {
                SimpleLog.Log(ex.Message);
            }
        }
        /// <summary>
        /// 语言对照表
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        public static string LanguageMappingTable(string language)
        {
            string languages = "";
            // A null or unknown name, such as "Deutsch", falls to the default and gets zh.xml.
            switch (language)
            {
                case "简体中文": languages = "zh.xml"; break;
                case "English": languages = "en.xml"; break;
                default: languages = "zh.xml"; break;
            }
            return languages;
        }
    }
}
