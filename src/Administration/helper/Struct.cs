/*
 * Holds a feedback submission record of public string fields plus an image array, and a public
 * static key string.
 */
using System;

namespace Administration.helper
{
    internal class Struct
    {
        public struct SubmitFeedback
        {
            public string signature;
            public string timestamp;
            public string requestType;
            public string fun;
            public string appId;
            public string feedbackTime;
            public string userId;
            public string contacts;
            public string contactsPhone;
            public string productType;
            public string feedbackType;
            public string feedbackContent;
            public string sn;
            /// <summary>
            /// Each element is itself a System.Array, so images are carried as nested arrays rather
            /// than as strings.
            /// </summary>
            public Array[] feedbackImg;
            public string softVersion;
            public string mobileInfo;
            public string systemVersion;
        }

        public static string appKey = "J4V#KlY^&s938sfj";
    }
}
