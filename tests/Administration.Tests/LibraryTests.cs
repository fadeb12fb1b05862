/*
 * Checks library helpers one behaviour at a time: printer command frames and set-key replies,
 * password zip extraction, signing and input checks, parsing of geometry and numbers, the update
 * version check, the uninstall product-code lookup and the daily log. Some tests change shared
 * state: temp folders, the current directory and the HKLM registry hive. The registry and
 * current-directory tests restore it in finally blocks. The assembly attribute in AppBaseTest runs
 * the tests one at a time.
 */
using Administration.helper;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using NorviTra.SignIn;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

namespace Administration.Tests
{
    public class LibraryTests : AppBaseTest
    {
        [Fact]
        public void CommonCommandBuildsFramesAndReadsSetKeyReplies()
        {
            // A Do frame is 1B 1C, the name in double quotes (22), then CR LF (0D 0A); extra bytes
            // such as 07 follow the CR LF.
            Assert.Equal("1B-1C-22-64-66-75-22-0D-0A", BitConverter.ToString(CommonCommand.GetCommand_Do("dfu")));
            Assert.Equal("1B-1C-22-64-66-75-22-0D-0A-07", BitConverter.ToString(CommonCommand.GetCommand_Do("dfu", new byte[] { 7 })));
            Assert.Equal("1B-1C-22-70-70-6C-22-0D-0A", BitConverter.ToString(CommonCommand.GetCommand_GetVal("ppl")));
            // SetVal quotes both the key and the value and puts a comma (2C) between them.
            Assert.Equal("1B-1C-22-6B-22-2C-22-76-22-0D-0A", BitConverter.ToString(CommonCommand.GetCommand_SetVal(Encoding.UTF8, "k", "v")));
            // Key frames are 1B 1C CR LF, then 01, then key 0x00CB low byte first (CB 00), then a
            // length: 04 for a get, or the data's count 02 followed by 05 06 for a set.
            Assert.Equal("1B-1C-0D-0A-01-CB-00-04", BitConverter.ToString(CommonCommand.GetCommand_GetKey(1, 0x00CB, 4)));
            Assert.Equal("1B-1C-0D-0A-01-CB-00-02-05-06", BitConverter.ToString(CommonCommand.GetCommand_SetKey(1, 0x00CB, new byte[] { 5, 6 })));

            // With a key, a reply passes when it has three bytes, starts with the key's low byte
            // CB and ends with 0. Two bytes give LengthError, a first byte of CC gives KeyError,
            // and a last byte of 0x42 gives ValueError.
            Assert.Equal(SetKeyStatus.LengthError, CommonCommand.CheckSetKeyStatus(0x00CB, new byte[] { 0xCB, 0 }));
            Assert.Equal(SetKeyStatus.KeyError, CommonCommand.CheckSetKeyStatus(0x00CB, new byte[] { 0xCC, 0, 0 }));
            Assert.Equal(SetKeyStatus.Success, CommonCommand.CheckSetKeyStatus(0x00CB, new byte[] { 0xCB, 0, 0 }));
            Assert.Equal(SetKeyStatus.ValueError, CommonCommand.CheckSetKeyStatus(0x00CB, new byte[] { 0xCB, 0, 0x42 }));
            // Without a key, only the status byte counts, and null gives LengthError.
            Assert.Equal(SetKeyStatus.LengthError, CommonCommand.CheckSetKeyStatus(null));
            Assert.Equal(SetKeyStatus.Success, CommonCommand.CheckSetKeyStatus(new byte[] { 0 }));
            Assert.Equal(SetKeyStatus.ValueError, CommonCommand.CheckSetKeyStatus(new byte[] { 0x42 }));

            // Hex pairs are separated by spaces and may be upper or lower case.
            Assert.Equal(new byte[] { 0x1B, 0x1C, 0xAB }, CommonCommand.Hex2Byte("1B 1c AB"));
        }

        [Fact]
        public void UPZipFileExtractsUnderTheFolderAndSkipsEntriesThatClimbOut()
        {
            string zip = Path.GetTempFileName();
            using (ZipOutputStream stream = new ZipOutputStream(File.Create(zip)))
            {
                stream.Password = "pw";
                // "../escaped.txt" would land in root, one level above folder, if extraction
                // followed the path.
                foreach (string name in new[] { "a/b/c.txt", "top.txt", "../escaped.txt" })
                {
                    stream.PutNextEntry(new ZipEntry(name));
                    byte[] bytes = Encoding.UTF8.GetBytes(name);
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string folder = Path.Combine(root, "out");
            Directory.CreateDirectory(folder);

            Assert.True(Public.UPZipFile(zip, folder, "pw"));
            Assert.Equal("a/b/c.txt", File.ReadAllText(Path.Combine(folder, "a", "b", "c.txt")));
            Assert.Equal("top.txt", File.ReadAllText(Path.Combine(folder, "top.txt")));
            Assert.False(File.Exists(Path.Combine(root, "escaped.txt")));

            // A wrong password gives false instead of throwing.
            Assert.False(Public.UPZipFile(zip, folder, "wrong"));

            Public.DelectDir(folder);
            // DelectDir empties folder but leaves the folder itself; GetFileSystemEntries would
            // throw if it were gone.
            Assert.Empty(Directory.GetFileSystemEntries(folder));
        }

        [Fact]
        public void SignContentShaPhoneEmailAndTimeStamp()
        {
            // Pairs come out sorted by key, the empty key is dropped and an empty value is kept,
            // so a=1&b=2&c= results.
            Dictionary<string, string> parameters = new Dictionary<string, string> { { "b", "2" }, { "", "x" }, { "a", "1" }, { "c", "" } };
            Assert.Equal("a=1&b=2&c=", Public.GetSignContent(parameters));
            Assert.Equal("a=1&b=2&c=", SignInPublic.GetSignContent(parameters));
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", Public.SHA("abc"));
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", SignInPublic.SHA("abc"));

            // The two classes disagree: Public accepts 12800138000, which SignInPublic rejects.
            // SignInPublic also rejects ten digits.
            Assert.True(Public.IsPhoneNumber("12800138000"));
            Assert.False(Public.IsPhoneNumber("2380013800a"));
            Assert.False(Public.IsPhoneNumber(null));
            Assert.True(SignInPublic.IsPhoneNumber("13800138000"));
            Assert.False(SignInPublic.IsPhoneNumber("12800138000"));
            Assert.False(SignInPublic.IsPhoneNumber("1380013800"));
            Assert.True(SignInPublic.IsEmail("user@example.com"));
            Assert.False(SignInPublic.IsEmail("user.example.com"));

            // The stamp is made from local time yet must equal Unix seconds in UTC; the two-second
            // margin allows the clock to tick between the calls.
            long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            string stamp = Public.GettimeStamp(DateTime.Now);
            Assert.Matches("^[0-9]{10}$", stamp);
            Assert.InRange(long.Parse(stamp), now - 2, now + 2);
            Assert.InRange(long.Parse(SignInPublic.GettimeStamp(DateTime.Now)), now - 2, now + 2);
        }

        /// <summary>
        /// Exists only so that GetPropertyName has a property to name at 857.
        /// </summary>
        public string Name { get; set; }

        [Fact]
        public void TypeConvertParsesAndFallsBack()
        {
            // Points read as "x,y", sizes as "WxH" and rectangles as "x,y,w,h". A rectangle with
            // too few parts becomes 0,0,10,10, and a point that fails to parse becomes 0,0.
            Assert.Equal(new Point(12, 34), TypeConvert.ToPoint("12,34"));
            Assert.Equal(new Size(5, 6), TypeConvert.ToSize("5x6"));
            Assert.Equal(new Rectangle(1, 2, 30, 40), TypeConvert.ToRectangle("1,2,30,40"));
            Assert.Equal(new Rectangle(0, 0, 10, 10), TypeConvert.ToRectangle("1,2"));
            Assert.Equal(new Point(0, 0), TypeConvert.ToPoint("none"));
            // GetNumber keeps the digits and the decimal point, so "¥1,299.50" gives 1299.50.
            // GetNumberInt joins the digits, so "a1b2" gives 12. Text with no digits gives 0.
            Assert.Equal(1299.50m, TypeConvert.GetNumber("¥1,299.50"));
            Assert.Equal(12, TypeConvert.GetNumberInt("a1b2"));
            Assert.Equal(0m, TypeConvert.GetNumber("free"));
            Assert.Equal(0, TypeConvert.GetNumberInt("none"));
            Assert.Equal("Name", TypeConvert.GetPropertyName<LibraryTests>(x => x.Name));
        }

        [Fact]
        public void CheckUpdateComparesTheToolsFileVersion()
        {
            // The tool's file name, as Update.CheckUpdate names it.
            MethodInfo method = typeof(Update).GetMethod("CheckUpdate");
            // 0x72 is the ldstr opcode, followed by a 4-byte string token; the loop keeps the
            // first literal that ends in ".exe", with its leading backslashes removed.
            byte[] il = method.GetMethodBody().GetILAsByteArray();
            string exe = null;
            for (int i = 0; i < il.Length - 4 && exe == null; i++)
            {
                if (il[i] == 0x72)
                {
                    string text = method.Module.ResolveString(BitConverter.ToInt32(il, i + 1));
                    exe = text.EndsWith(".exe") ? text.TrimStart('\\') : null;
                }
            }
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string current = Directory.GetCurrentDirectory();
            string cfg;
            try
            {
                // With no tool file in the current directory, CheckUpdate returns false and an
                // empty cfg.
                Directory.SetCurrentDirectory(folder);
                Assert.False(Update.CheckUpdate("1.0.0.0", out cfg));
                Assert.Equal("", cfg);

                File.Copy(typeof(MainForm).Assembly.Location, Path.Combine(folder, exe));
                Assert.False(Update.CheckUpdate("1.0.0.0", out cfg));
                Assert.Equal("1.0.0.0", cfg);
                Assert.True(Update.CheckUpdate("1.0.0.1", out cfg));
            }
            finally
            {
                Directory.SetCurrentDirectory(current);
            }
        }

        [Fact]
        public void GetProductCodeReturnsTheMatchingEntrysGuid()
        {
            string uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
            string entry = "Test" + Guid.NewGuid().ToString("N");
            // Writing under HKLM needs an elevated test run. The random suffix keeps the entry
            // apart from real ones.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(uninstall + entry))
            {
                key.SetValue("DisplayName", "Demo Label Driver " + entry);
                key.SetValue("UninstallString", "MsiExec.exe /X{6F2A3C1B-0000-4000-8000-000000000001}");
            }
            try
            {
                // The lookup matches part of DisplayName, "Label Driver …" inside "Demo Label
                // Driver …", and returns the GUID from UninstallString without its braces. With no
                // match it returns "".
                Assert.Equal("6F2A3C1B-0000-4000-8000-000000000001", Uninstall.GetProductCode("Label Driver " + entry));
                Assert.Equal("", Uninstall.GetProductCode("No such driver " + entry));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(uninstall + entry);
            }
        }

        [Fact]
        public void SimpleLogWritesUnderLogAndTheDate()
        {
            string marker = Guid.NewGuid().ToString();
            SimpleLog.Log(marker);
            string day = DateTime.Now.ToString("yyyy-MM-dd");
            // The path appends "log/" directly to BaseDirectory, which works only because
            // AppBaseTest gives the base directory its trailing separator.
            Assert.Contains(marker, File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "log/" + day + "/" + day + ".txt"));
        }
    }
}
