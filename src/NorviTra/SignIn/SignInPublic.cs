/*
 * Holds process-wide sign-in state in public static fields, plus helpers that check phone and
 * email formats, hash text with SHA-1, join parameters into a sorted key=value string, and produce
 * a 10-digit timestamp. The static user fields and IShttp can be written by any code, and every
 * later reader sees the new value. The helpers keep no state of their own.
 */
using Administration.helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows;
using System.Management;
using NorviTra.SignIn;
namespace NorviTra.SignIn
{
	public class SignInPublic
	{
        /// <summary>
        /// 用户注册地址
        /// </summary>
        public static string urlRegister = "https://api.service.example:446/webserver/ws";
        public static string urlRegisterHttp = "https://api.service.example:446/webserver/ws";
        /// <summary>
        /// Chooses between the two URL fields by IShttp. Both are public and reassignable, so the
        /// flag only changes the result once they hold different values.
        /// </summary>
        public static string GeturlRegister
        {
            get
            {
                if (IShttp)
                {
                    return urlRegisterHttp;
                }
                else
                {
                    return urlRegister;
                }
            }
        }
        public static string userId = "";
        public static string head_pic = "";
        public static string userName = "";
        public static string phone = "";
        public static string email="";
        public static string token = "";
        public static bool IShttp = false;
        /// <summary>
        /// Pattern for 11-digit mobile numbers by leading prefix.
        /// </summary>
        static string phonePattern = @"^(13[0-9]|14[57]|15[0-9]|16[5]|17[13678]|18[0-9]|19[89])\d{8}$";
        /// <summary>
        /// 手机号码匹配
        /// </summary>
        /// <param name="phonenumber"></param>
        /// <returns></returns>
        public static bool IsPhoneNumber(string phonenumber)
        {
            try
            {
                // A null input throws on Length and ends in the catch, which logs and returns
                // false. For example, "13812345678" matches (prefix 13, then 8 digits), while
                // "16612345678" fails because only 165 is allowed after 16.
                if (phonenumber.Length == 11) 
                { 
                    bool isMatch = Regex.IsMatch(phonenumber, phonePattern); 
                    if (isMatch) 
                    { 
                        return true; 
                    } 
                    return false; 
                } 
                return false;
            }
            catch (Exception er)
            { 
                LogHelper.eventErrorLogUpdata("手机号码有错误。", er.ToString()); 
                return false; 
            }
        }
        /// <summary>
        /// 判断邮箱格式
        /// </summary>
        /// <param name="str">email字符串</param>
        /// <returns>如果是有效的邮箱则回传true，如果是无效的邮箱则回传false</returns>
        public static bool IsEmail(string str)
        {
            // The pattern is anchored, so the whole string must be the address, and the domain
            // needs a dot before its last part.
            string Efmt = @"^([\w|\.^\-]+)@([\w|\.^-]+)\.([\w^\-|\.]+)$";
            // A null str makes Regex.Match throw ArgumentNullException, which is not caught here.
            // The character classes also accept literal '|' and '^'.
            Match m = Regex.Match(str, Efmt);
            return m.Success;
        }
        /// <summary>
        /// SHA小写加密
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string SHA(string content)
        {
            // Yields 40 lowercase hex characters of the SHA-1 of the UTF-8 bytes; for example,
            // "abc" gives a9993e364706816aba3e25717850c26c9cd0d89d.
            return SHA1(content, Encoding.UTF8).ToLower();
        }
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="content"></param>
        /// <param name="encode"></param>
        /// <returns></returns>
        public static string SHA1(string content, Encoding encode)
        {
            try
            {
                SHA1 sha1 = new SHA1CryptoServiceProvider();
                byte[] bytes_in = encode.GetBytes(content);
                byte[] bytes_out = sha1.ComputeHash(bytes_in);
                sha1.Dispose();
                // BitConverter gives uppercase byte pairs joined by dashes, such as "A9-99-3E-…".
                // Removing the dashes leaves 40 uppercase hex characters, which SHA then
                // lowercases.
                string result = BitConverter.ToString(bytes_out);
                result = result.Replace("-", "");
                return result;
            }
            catch (Exception ex)
            {
                // Any failure, including a null content, is rethrown as a plain Exception that
                // carries only the original message.
                throw new Exception("SHA1加密出错：" + ex.Message);
            }
        }

        public static string GetSignContent(IDictionary<string, string> parameters)
        {
            // 第一步：把字典按Key的字母顺序排序
            IDictionary<string, string> sortedParams = new SortedDictionary<string, string>(parameters);
            IEnumerator<KeyValuePair<string, string>> dem = sortedParams.GetEnumerator();

            // 第二步：把所有参数名和参数值串在一起
            StringBuilder query = new StringBuilder("");
            while (dem.MoveNext())
            {
                string key = dem.Current.Key;
                string value = dem.Current.Value;
                if (!string.IsNullOrEmpty(key))
                {
                    query.Append(key).Append("=").Append(value).Append("&");
                }
            }
            // Drops the trailing '&'. If nothing was appended (empty input or only empty keys),
            // the length is 0 and Substring(0, -1) throws ArgumentOutOfRangeException.
            return query.ToString().Substring(0, query.Length - 1);
        }
        /// <summary>
        /// 获取时间戳
        /// </summary>
        /// <returns></returns>
        public static string GettimeStamp(DateTime now)
        {
            // The epoch is converted to local time, so now is expected in local time too. The
            // difference is then milliseconds since the Unix epoch.
            DateTime dts = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            TimeSpan toNow = now.Subtract(dts);
            long timestamp = (long)toNow.TotalMilliseconds;
            // Keeps the first 10 digits of the millisecond count, which are the seconds while the
            // count has 13 digits. For example, 1700000000123 gives "1700000000". A count with
            // fewer than 10 digits makes Substring throw.
            return timestamp.ToString().Substring(0, 10);
        }
    }
}
