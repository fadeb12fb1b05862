/*
 * Defines classes that hold parsed server replies; each property has a public getter and setter,
 * which lets Json.NET fill it by name. RegistrationReturn and RegistrationReturn1 share the same
 * Success, ResultCode and Reason strings and differ only in the type of data, so the caller picks
 * the class that matches the reply it expects.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using Administration.helper;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorviTra.SignIn;
namespace NorviTra.SignIn
{
    public class SignInJson
    {
        /// <summary>
        /// Reply whose data payload carries only a code string.
        /// </summary>
        public class RegistrationReturn
        {
            public string Success { get; set; }
            public string ResultCode { get; set; }
            public string Reason { get; set; }
            public Data data { get; set; }

        }
        public class Data
        {
            public string code { get; set; }
        }

        public class RegistrationReturn1
        {
            public string Success { get; set; }
            public string ResultCode { get; set; }
            public string Reason { get; set; }
            public Data2 data { get; set; }

        }
        /// <summary>
        /// Profile payload. A JSON null or a number outside the Int32 range in any int property
        /// makes Json.NET fail, so those fields only accept whole values that fit in 32 bits.
        /// </summary>
        public class Data2
        {
            public string code { get; set; }
            public string userid { get; set; }
            public string head_pic { get; set; }
            public int id { get; set; }
            public string username { get; set; }
            public int usertype { get; set; }
            public string address { get; set; }
            public int score { get; set; }
            public int registertime { get; set; }
            public int thirdtype { get; set; }
            public string email { get; set; }
            public int province { get; set; }
            public string outuserid { get; set; }
            public string phone { get; set; }
            public string token { get; set; }
            public int birthday { get; set; }
            public string nickname { get; set; }
            public int sex { get; set; }
            public string autograph { get; set; }
            public int trade { get; set; }
            public string custom_trade { get; set; }
        }
    }
}
