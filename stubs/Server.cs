// Stand-in for the printer maker's download server and account service, on 127.0.0.1.
// Usage: Server.exe PORT FOLDER USERS. A GET serves the file of that name from FOLDER (404 when
// there is none). A POST with fun=dologin checks the signature, then the account (e-mail or phone)
// and password against the users file (tab-separated: email, phone, password, userid, username)
// and answers in the shape of SignInJson.RegistrationReturn1.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;

public static class Server
{
    public static int Main(string[] args)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
        listener.Start();
        Console.WriteLine("Server listening on 127.0.0.1:" + args[0]);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            try
            {
                byte[] body = context.Request.HttpMethod == "POST" ? Login(context.Request, args[2]) : File(context, args[1]);
                if (context.Request.HttpMethod == "POST")
                    context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }
    }

    private static byte[] File(HttpListenerContext context, string folder)
    {
        string path = Path.Combine(folder, Path.GetFileName(context.Request.Url.AbsolutePath));
        if (System.IO.File.Exists(path))
            return System.IO.File.ReadAllBytes(path);
        context.Response.StatusCode = 404;
        return new byte[0];
    }

    private static byte[] Login(HttpListenerRequest request, string usersFile)
    {
        NameValueCollection form;
        using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            form = HttpUtility.ParseQueryString(reader.ReadToEnd());
        if (form["fun"] != "dologin")
            return Reply("false", "Unknown function " + form["fun"], null);
        // The client signs every field with signature still empty.
        IDictionary<string, string> fields = new SortedDictionary<string, string>();
        foreach (string key in form.AllKeys)
            fields.Add(key, key == "signature" ? "" : form[key]);
        List<string> pairs = new List<string>();
        foreach (KeyValuePair<string, string> field in fields)
            pairs.Add(field.Key + "=" + field.Value);
        if (form["signature"] != Sha1(string.Join("&", pairs)))
            return Reply("false", "Wrong signature", null);
        string account = form["accountType"] == "email" ? form["email"] : form["phone"];
        foreach (string line in System.IO.File.ReadAllLines(usersFile))
        {
            string[] user = line.Split('\t');
            if (user.Length == 5 && account != "" && (account == user[0] || account == user[1]))
            {
                if (form["password"] != user[2])
                    return Reply("false", "Wrong account or password", null);
                return Reply("true", "", user);
            }
        }
        return Reply("false", "Wrong account or password", null);
    }

    private static string Sha1(string content)
    {
        using (SHA1 sha1 = SHA1.Create())
            return BitConverter.ToString(sha1.ComputeHash(Encoding.UTF8.GetBytes(content))).Replace("-", "").ToLower();
    }

    private static byte[] Reply(string success, string reason, string[] user)
    {
        string data = "null";
        if (user != null)
            data = "{\"userid\":" + Json(user[3]) + ",\"username\":" + Json(user[4]) + ",\"email\":" + Json(user[0])
                + ",\"phone\":" + Json(user[1]) + ",\"head_pic\":\"\",\"token\":" + Json(Guid.NewGuid().ToString("N")) + "}";
        string json = "{\"Success\":" + Json(success) + ",\"ResultCode\":" + Json(success == "true" ? "0" : "1")
            + ",\"Reason\":" + Json(reason) + ",\"data\":" + data + "}";
        return Encoding.UTF8.GetBytes(json);
    }

    private static string Json(string text)
    {
        return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }
}
