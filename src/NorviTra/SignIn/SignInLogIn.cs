/*
 * Runs user sign-in for a host application, either through an interactive login dialog or silently
 * from saved credentials. Each entry point first stores the app key, app id and default language
 * in shared static state (SignInStruct, SignInLanguageAdmin), because Login reads those values
 * when it builds a request. Login chooses an email or phone request, signs it, posts it as form
 * fields and, on success, fills the static SignInPublic user fields. Signin then copies those
 * fields into its out parameters. Errors are logged and reported as false rather than thrown.
 */
using Administration.helper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace NorviTra.SignIn
{
    public class SignInLogIn
    {
        /// <summary>
        /// 登陆窗体的初始化
        /// </summary>
        /// <param name="languge">默认语言</param>
        /// <param name="appKey">唯一标识码</param>
        /// <param name="appId">APPID</param>
        /// <param name="Back">背景颜色</param>
        /// <param name="accountNumber">账号</param>
        /// <param name="userId">用户唯一标识码</param>
        /// <param name="head_pic">用户头像</param>
        /// <param name="phone">用户登陆账号</param>
        /// <param name="email">用户登陆邮箱</param>
        /// <param name="token">用户标识</param>
        /// <param name="userName">用户名</param>
        /// <returns></returns>
        public static bool Signin(string languge, string appKey, string appId, Color Back, out string accountNumber, out string userId, out string head_pic, out string phone, out string email, out string token, out string userName)
        {
            // Maps a culture code to a language name: for example "en-GB" becomes "English",
            // "fr-BE" becomes "Français", and an unlisted code is left unchanged.
            switch (languge)
            {
                case "en-US":
                    languge = "English";
                    break;

                case "en-GB":
                    languge = "English";
                    break;

                case "zh-CN":
                    languge = "zh-CN";
                    break;

                case "fr-CA":
                    languge = "Français";
                    break;

                case "fr-FR":
                    languge = "Français";
                    break;

                case "fr-BE":
                    languge = "Français";
                    break;

                default:
                    break;
            }
            // Whatever the switch produced, the value that is kept is "English". For example,
            // "zh-CN" ends up as "English" here.
            languge = languge == "English" ? languge : "English";
            // The out parameters must be assigned on every path, including the catch. When the
            // dialog is cancelled or fails, the caller gets empty strings.
            accountNumber = string.Empty;
            userId = string.Empty;
            head_pic = string.Empty;
            phone = string.Empty;
            email = string.Empty;
            token = string.Empty;
            userName = string.Empty;
            try
            {
                // These static values are shared with Login and stay set after this call returns.
                // They therefore affect later AutoSignin or Login calls in the same process.
                SignInStruct.appKey = appKey;
                SignInStruct.appId = appId;
                SignInStruct.BackgroundColor = Back;
                SignInLanguageAdmin._DefaultLanguage = languge;
                using (global::SignIn.Forms.FormLogIn fm = new global::SignIn.Forms.FormLogIn())
                {
                    fm.StartPosition = FormStartPosition.CenterParent;
                    // Only DialogResult.OK counts as success. The user details are read from
                    // static fields that Login fills after a successful reply.
                    if (fm.ShowDialog() == DialogResult.OK)
                    {
                        accountNumber = SignInStruct.accountNumber;
                        userId = SignInPublic.userId;
                        head_pic = SignInPublic.head_pic;
                        token = SignInPublic.token;
                        phone = "";
                        userName = SignInPublic.userName;
                        email = SignInPublic.email;
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any failure in creating or showing the form is logged and turned into false. The
                // out values then keep their empty defaults.
                LogHelper.eventErrorLogUpdata("SignInLogIn_Signin：", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 是否登陆成功
        /// </summary>
        /// <param name="appKey">唯一标识码</param>
        /// <param name="appId">APPID</param>
        /// <param name="languge">默认语言</param>
        /// <returns></returns>
        public static bool Signin(string appKey, string appId, string languge)
        {
            // Same flow as the overload above, except that it does not set a background colour and
            // returns no user details. A caller needing them must read SignInPublic afterwards.
            try
            {
                switch (languge)
                {
                    case "en-US":
                        languge = "English";
                        break;

                    case "en-GB":
                        languge = "English";
                        break;

                    case "zh-CN":
                        languge = "zh-CN";
                        break;

                    case "fr-CA":
                        languge = "Français";
                        break;

                    case "fr-FR":
                        languge = "Français";
                        break;

                    case "fr-BE":
                        languge = "Français";
                        break;

                    default:
                        break;
                }
                languge = languge == "English" ? languge : "English";
                SignInStruct.appKey = appKey;
                SignInStruct.appId = appId;
                SignInLanguageAdmin._DefaultLanguage = languge;
                // The using block disposes the dialog whether it returns OK, is cancelled or
                // throws.
                using (global::SignIn.Forms.FormLogIn fm = new global::SignIn.Forms.FormLogIn())
                {
                    fm.StartPosition = FormStartPosition.CenterParent;
                    if (fm.ShowDialog() == DialogResult.OK)
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("SignInLogIn_Signin：", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 是否自动登陆成功
        /// </summary>
        /// <param name="appKey">唯一标识码</param>
        /// <param name="appId">APPID</param>
        /// <returns></returns>
        public static bool AutoSignin(string appKey, string appId)
        {
            try
            {
                SignInStruct.appKey = appKey;
                SignInStruct.appId = appId;
                // The settings are read from the section named by the current default language,
                // which this method does not change. An empty or non-boolean "remember" value
                // makes Convert.ToBoolean throw a FormatException, which the catch turns into
                // false.
                string remember = SignInLanguageAdmin.Read(SignInLanguageAdmin._DefaultLanguage, "remember", "");   //加载本地是否保存密码
                if (Convert.ToBoolean(remember) == false)
                    return false;
                string account = SignInLanguageAdmin.Read(SignInLanguageAdmin._DefaultLanguage, "account", "");  //账户
                string password = SignInLanguageAdmin.Read(SignInLanguageAdmin._DefaultLanguage, "password", "");  //密码
                var reply = Login(account, password);
                // The reply's Success text is compared case-insensitively, so "True" and "true"
                // both count. A null reply, which Login returns for a bad account or password
                // length, means failure.
                return reply != null && reply.Success.ToLower() == "true";
            }
            catch (Exception ex)
            {
                Administration.helper.LogHelper.eventErrorLogUpdata("SignInLogIn_AutoSignin：", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 账号密码登陆，AutoSignin 与 FormLogIn 共用：邮箱或手机号账户，成功时填写 SignInPublic 与
        /// SignInStruct.accountNumber；账户不是邮箱或手机号、密码长度不符时返回 null
        /// </summary>
        public static SignInJson.RegistrationReturn1 Login(string account, string password)
        {
            object request;
            string accountNumber;
            // NUL characters are removed before each check and use, so fixed-length values padded
            // with "\0" still match. Email is tested first, so an account passing both checks is
            // sent as an email login.
            if (SignInPublic.IsEmail(account.Replace("\0", "")))
            {
                //邮箱账户登陆
                SignInStruct.SignInEmail email = new SignInStruct.SignInEmail();
                email.phone = "";  //电话号码
                email.signature = "";
                email.requestType = "POST";
                email.fun = "dologin";
                email.appId = SignInStruct.appId;
                email.email = account.Replace("\0", ""); //账号可以是手机号邮箱等方式，如果账户为邮箱方式，再无需传递phone参数 限制长度在128之内
                email.accountType = "email";
                email.password = password.Replace("\0", "");
                email.timestamp = SignInPublic.GettimeStamp(DateTime.Now);
                accountNumber = email.email;
                request = email;
            }
            else if (SignInPublic.IsPhoneNumber(account.Replace("\0", "")))
            {
                //手机号账户登陆
                SignInStruct.SignIn phone = new SignInStruct.SignIn();
                phone.phone = account.Replace("\0", "");  //电话号码
                phone.signature = "";
                phone.requestType = "POST";
                phone.fun = "dologin";
                phone.appId = SignInStruct.appId;
                phone.accountType = "phone"; //账户类型 email邮箱 phone手机号
                phone.password = password.Replace("\0", "");
                phone.timestamp = SignInPublic.GettimeStamp(DateTime.Now);
                accountNumber = phone.phone;
                request = phone;
            }
            else
                return null;
            // The password length limit of 6 to 16 characters is checked only after the account
            // type is known. An unrecognised account therefore returns null without any tip, while
            // for example a 5-character password shows the tip and returns null.
            string pwd = password.Replace("\0", "");
            if (pwd.Length < 6 || pwd.Length > 16)
            {
                Administration.helper.Public.Tipsshow(language._Plsbb);
                return null;
            }
            // These ServicePointManager settings are process-wide. Every later request in the
            // application also uses TLS 1.2 and Expect: 100-continue.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // A SortedDictionary orders the keys, so the signing input follows field names rather
            // than declaration order. At this point the signature field is still "" and is
            // included in the map.
            IDictionary<string, string> dic = new SortedDictionary<string, string>();
            foreach (FieldInfo item in request.GetType().GetFields())
            {
                if (item.Name == "timestam")
                {
                    dic.Add("secret", SignInStruct.appKey);
                }
                else
                {
                    dic.Add(item.Name, item.GetValue(request).ToString());
                }
            }
            // The hash of the sorted content is written back into the public "signature" field
            // through reflection. Both request types declare that field, so the lookup works for
            // either branch.
            request.GetType().GetField("signature").SetValue(request, SignInPublic.SHA(SignInPublic.GetSignContent(dic)));
            NameValueCollection parameters = new NameValueCollection();
            // The second pass runs after signing, so the posted form includes the computed
            // signature together with every other public field.
            foreach (FieldInfo item in request.GetType().GetFields())
            {
                parameters.Add(item.Name, item.GetValue(request).ToString());
            }
            byte[] result;
            using (WebClient client = new WebClient())
            {
                client.Headers.Add("language", SignInLanguageAdmin.LanguageMappingTable(SignInLanguageAdmin._DefaultLanguage));
                // The request is posted as form-urlencoded values. HTTP or network errors throw
                // here and are handled by the caller's catch, for example in AutoSignin.
                result = client.UploadValues(SignInPublic.GeturlRegister, "POST", parameters);
            }
            string json = Encoding.UTF8.GetString(result);
            var reply = JsonConvert.DeserializeObject<SignInJson.RegistrationReturn1>(json);
            // On success the shared user fields and the account are stored. On failure the account
            // is cleared so an earlier login's account is not reported. The reply is returned in
            // both cases, and null comes only from the early exits.
            if (reply.Success.ToLower() == "true")
            {
                SignInPublic.userId = reply.data.userid;
                SignInPublic.head_pic = reply.data.head_pic;
                SignInPublic.token = reply.data.token;
                SignInPublic.phone = reply.data.phone;
                SignInPublic.email = reply.data.email;
                SignInPublic.userName = reply.data.username;
                SignInStruct.accountNumber = accountNumber;
            }
            else
                SignInStruct.accountNumber = string.Empty;
            return reply;
        }
    }
}
