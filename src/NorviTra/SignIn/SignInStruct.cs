/*
 * Declares request shapes for a remote sign-in service: each nested struct is a flat set of public
 * fields for one call. All ten structs share signature, timestamp, fun, requestType and appId. The
 * static appKey, appId and accountNumber at the end are process-wide and mutable. Because these
 * are structs, assigning one copies all its fields, and an unset string field stays null while an
 * unset int stays 0.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Drawing;
using Administration.helper;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorviTra.SignIn;

namespace NorviTra.SignIn
{
	public class SignInStruct
	{
        /// <summary>
        /// 第三方登録
        /// </summary>
        public struct Register
        {
            public string signature;
            /// <summary>
            /// Held as a string, the same type SignInPublic.GettimeStamp returns.
            /// </summary>
            public string timestamp;

            public string fun;
            public string requestType;
            public string appId;
            public string userName;
            /// <summary>
            /// 密码
            /// </summary>
            public string password;
            /// <summary>
            /// userType-1
            /// </summary>
            public string phone;
            /// <summary>
            ///  |用户登录账号 账号类型 1手机 2邮箱 3企业 4工号 5其他 默认1
            /// </summary>
            public int userType;
            public string address;
            public string email;

            /// <summary>
            /// 第三方平台类型0微信,1微博,2QQ
            /// </summary>
            public string thirdType;

            /// <summary>
            /// |手机验证码,校验验证码
            /// </summary>
            public string code;
            public string ip;

            /// <summary>
            ///  账号类型
            /// </summary>
            public int accountType;
            public string head_pic;
            /// <summary>
            /// Here province and trade are strings, while the Data2 reply types province and trade
            /// as int, so values must be converted between them.
            /// </summary>
            public string province;
            public string city;
            public string trade;
            public string customTrade;
            public int source;
        }
        /// <summary>
        /// 普通登录
        /// </summary>
        public struct SignIn
        {
            public string signature;
            public string timestamp;

            public string requestType;
            public string fun;
            public string appId;
            public string password;
            /// <summary>
            ///注意:随userType使用
            /// </summary>
            public string phone;
            /// <summary>
            /// 用户账号类型
            /// 注意:随phone使用
            /// </summary>
            public string accountType;
        }

        /// <summary>
        /// 邮箱登录
        /// </summary>
        public struct SignInEmail
        {
            public string signature;
            public string timestamp;

            public string fun;
            public string requestType;
            public string appId;
            public string email;
            public string password;
            public string phone;
            public string accountType;
        }
      
        /// <summary>
        /// 获取验证码
        /// </summary>
        public struct VerificationCode
       {
           public string signature;
           public string timestamp;

           public string requestType;
           public string fun;
           public string appId;
           /// <summary>
           /// 获取验证码手机号
           /// </summary>
           public string phone;
           /// <summary>
           /// 接收验证码类型
           /// 0为注册验证码
           /// 1非注册验证码
           /// 2重置密码验证码
           /// 3绑定微博验证码
           /// 4绑定qq验证码
           /// 5绑定微信验证码
           /// 6 切换手机
           /// 7修改手机
           /// </summary>
           public string smsType;
       }
        /// <summary>
        /// 重设密码
        /// </summary>
        public struct ResetPassword {
            public string signature;
            public string timestamp;

            public string fun;
            public string requestType;
            public string appId;
            public string newPwd;
            public string phone;

            /// <summary>
            /// 邮箱
            /// </summary>
            public string email;
            /// <summary>
            /// 账号类型
            /// </summary>
            public string accountType;

            /// <summary>
            ///用户验证码
            /// </summary>
            public string code;
        }
        /// <summary>
        /// 获取用户行业选择
        /// </summary>
        public struct GetIndustry
        {
            public string signature;
            public string timestamp;

            public string requestType;
            public string fun;
            public string appId;
            /// <summary>
            /// Read-only. It reads the static SignInStruct.appKey at each access, so it reflects
            /// whatever value is set at that moment, not at creation.
            /// </summary>
            public string appKey
            {
                get
                {
                    return SignInStruct.appKey;
                }
            }

        }
        /// <summary>
        /// 获取省市户区接口
        /// </summary>
        public struct GetRegion
        {
            public string signature;
            public string timestamp;

            public string requestType;
            public string fun;
            public string appId;
            /// <summary>
            /// Held as a string, like every other field of this struct.
            /// </summary>
            public string parent_id;
        }

        /// <summary>
        /// 邮箱验证
        /// </summary>
        public struct MailboxVerification {
            public string signature;
            public string timestamp;
            public string fun;
            public string requestType;
            public string appId;
            public string email;
            /// <summary>
            /// 操作类型 0:修改邮箱,1:验证邮箱
            /// </summary>
            public int event_;
        }
        /// <summary>
        /// 获取用户信息
        /// </summary>
        public struct GetUserInfo
        {
            public string signature;
            public string timestamp;
            public string requestType;
            public string fun;
            public string userId;
            public string appId;
        }

        /// <summary>
        /// 游客登录
        /// </summary>
        public struct VisitorLogin
        {
            public string signature;
            public string timestamp;

            public string fun;
            public string requestType;
            public string appId;

            public string tourist_num;
        }
        /// <summary>
        /// Empty until assigned. Code reading these before they are set gets "".
        /// </summary>
        public static string appKey = "";
        public static string appId = "";
        public static string accountNumber = "";
        /// <summary>
        /// This is System.Drawing.Color, not the WPF Media color. The three-argument FromArgb sets
        /// alpha to 255, giving opaque RGB (253, 104, 38).
        /// </summary>
        public static System.Drawing.Color BackgroundColor = System.Drawing.Color.FromArgb(253, 104, 38);
    }
}
