/*
 * Tests sign-in against an account service served over loopback HTTP. Credentials writes a
 * temporary config file with remember, account and password nodes. AccountService points
 * SignInPublic.urlRegister at a server that records each URL-encoded post and answers with a
 * success or a failure JSON, depending on the password. Each test sets
 * SignInLanguageAdmin._DefaultLanguage to such a file, calls AutoSignin, then checks the recorded
 * form fields and the static user fields that sign-in fills.
 */
using NorviTra.SignIn;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Administration.Tests
{
    public class SignInTests : AppBaseTest
    {
        private static string Credentials(string remember, string account, string password)
        {
            string path = Path.GetTempFileName();
            // The values are joined into the XML unescaped, so they must not contain markup
            // characters.
            File.WriteAllText(path, "<config><language>English</language><remember>" + remember + "</remember><account>" + account
                + "</account><password>" + password + "</password></config>");
            return path;
        }

        /// <summary>
        /// An account service on loopback that records each post and answers Success when the
        /// password is secret123.
        /// </summary>
        private static List<NameValueCollection> AccountService(int requests)
        {
            List<NameValueCollection> posts = new List<NameValueCollection>();
            // The address handed out is the server's base address with webserver/ws appended, and
            // later sign-ins in the test post there.
            SignInPublic.urlRegister = HttpDownTests.Serve(requests, context =>
            {
                // Not HttpUtility: under Mono, System.Web swaps the configuration system and the program's appSettings go empty.
                NameValueCollection form = new NameValueCollection();
                // Splits the body on & and each pair on its first =. A pair without = gets an
                // empty value, and a value that contains = stays whole.
                foreach (string pair in new StreamReader(context.Request.InputStream).ReadToEnd().Split('&'))
                {
                    string[] parts = pair.Split(new[] { '=' }, 2);
                    form.Add(WebUtility.UrlDecode(parts[0]), WebUtility.UrlDecode(parts.Length > 1 ? parts[1] : ""));
                }
                posts.Add(form);
                // Only the password secret123 gets Success, with a user named Test User and token
                // t1. Any other password gets Success false, a reason and null data.
                string reply = form["password"] == "secret123"
                    ? "{\"Success\":\"true\",\"ResultCode\":\"0\",\"Reason\":\"\",\"data\":{\"userid\":\"1001\",\"username\":\"Test User\",\"email\":\"user@example.com\",\"phone\":\"13800138000\",\"head_pic\":\"\",\"token\":\"t1\"}}"
                    : "{\"Success\":\"false\",\"ResultCode\":\"1\",\"Reason\":\"Wrong account or password\",\"data\":null}";
                return Encoding.UTF8.GetBytes(reply);
            }) + "webserver/ws";
            return posts;
        }

        [Fact]
        public void AutoSigninPostsTheSignedRequestAndFillsTheUser()
        {
            List<NameValueCollection> posts = AccountService(1);
            SignInLanguageAdmin._DefaultLanguage = Credentials("true", "user@example.com", "secret123");

            Assert.True(SignInLogIn.AutoSignin("key", "1001"));

            NameValueCollection form = posts[0];
            Assert.Equal("dologin", form["fun"]);
            Assert.Equal("email", form["accountType"]);
            Assert.Equal("user@example.com", form["email"]);
            // The expected signature is rebuilt from every posted field sorted by key, with
            // signature itself present but empty, and joined as key=value pairs with &. That text
            // is hashed with SHA-1 over UTF-8 and written as lowercase hex without dashes.
            SortedDictionary<string, string> signed = new SortedDictionary<string, string>();
            foreach (string key in form.AllKeys)
                signed.Add(key, key == "signature" ? "" : form[key]);
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> pair in signed)
                pairs.Add(pair.Key + "=" + pair.Value);
            using (SHA1 sha1 = SHA1.Create())
                Assert.Equal(BitConverter.ToString(sha1.ComputeHash(Encoding.UTF8.GetBytes(string.Join("&", pairs)))).Replace("-", "").ToLower(), form["signature"]);
            Assert.Equal("Test User", SignInPublic.userName);
            Assert.Equal("t1", SignInPublic.token);
            Assert.Equal("user@example.com", SignInStruct.accountNumber);
        }

        [Fact]
        public void AutoSigninFailsOnAWrongPasswordAndPostsNothingWithoutRemember()
        {
            List<NameValueCollection> posts = AccountService(1);
            SignInLanguageAdmin._DefaultLanguage = Credentials("true", "13800138000", "wrong123");
            Assert.False(SignInLogIn.AutoSignin("key", "1001"));
            // A phone-number account is posted with accountType phone, while the e-mail account in
            // the previous test was posted as email.
            Assert.Equal("phone", posts[0]["accountType"]);
            // After a failed sign-in the account number is left empty.
            Assert.Equal("", SignInStruct.accountNumber);

            SignInLanguageAdmin._DefaultLanguage = Credentials("false", "user@example.com", "secret123");
            Assert.False(SignInLogIn.AutoSignin("key", "1001"));
            // With remember set to false, AutoSignin returns false without posting, so the list
            // still holds only the post made above.
            Assert.Single(posts);
        }

        [Fact]
        public void ReadAndUpdateinfoFindNodesUnderTheDocumentElement()
        {
            string path = Credentials("true", "user@example.com", "secret123");

            // updateinfo overwrites the account node. Read then finds both the rewritten node and
            // the untouched one, and returns an empty string for a node that does not exist.
            SignInLanguageAdmin.updateinfo(path, "account", "", "13800138000");

            Assert.Equal("13800138000", SignInLanguageAdmin.Read(path, "account", ""));
            Assert.Equal("secret123", SignInLanguageAdmin.Read(path, "password", ""));
            Assert.Equal("", SignInLanguageAdmin.Read(path, "missing", ""));
        }
    }
}
