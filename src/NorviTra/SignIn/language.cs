/*
 * Loads strings for the sign-in area into public static fields, each read once through
 * XmlOperatee.ReadConfig with a key matching the field's own name, so callers use the fields
 * directly.
 */
using System.Windows;
using XML;
using System.Windows.Markup;

namespace NorviTra.SignIn
{
    public class language
    {

        /// <summary>
        /// Static initializers run once, in declaration order, before the type is first used; an
        /// exception from ReadConfig surfaces as a TypeInitializationException.
        /// </summary>
        public static string _ErrorVerificationCode = XmlOperatee.ReadConfig( "_ErrorVerificationCode" );
        public static string _Account = XmlOperatee.ReadConfig("_Account");
        public static string _Password = XmlOperatee.ReadConfig("_Password");
        public static string _ConfirmPassword = XmlOperatee.ReadConfig("_ConfirmPassword");
        public static string _IdentifyingCode = XmlOperatee.ReadConfig("_IdentifyingCode");
        public static string _RegisteFail = XmlOperatee.ReadConfig("_RegisteFail");
        public static string _Plsbb = XmlOperatee.ReadConfig("_Plsbb");
        public static string _RIS = XmlOperatee.ReadConfig("_RIS");
        public static string _NetStatusError = XmlOperatee.ReadConfig("_NetStatusError");
        public static string _PasswordsDiffer = XmlOperatee.ReadConfig("_PasswordsDiffer");
        public static string _SelectIndustry = XmlOperatee.ReadConfig("_SelectIndustry");
        public static string _Petca = XmlOperatee.ReadConfig("_Petca");
        /// <summary>
        /// The fields are public and not readonly, so any caller may overwrite these loaded values.
        /// </summary>
        public static string _SendVerificationCode = XmlOperatee.ReadConfig("_SendVerificationCode");
        
    }
}
