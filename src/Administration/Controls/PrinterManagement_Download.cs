/*
 * Each instance is one row of a printer list. The owner sets Model, State, Version and SN, whose
 * setters also write the matching labels, and sets the download URLs, COM and ConnectType.
 * Clicking install hides the button and starts DownloadInstall on a thread-pool task.
 * DownloadInstall logs the row, picks a silent or normal download from SilentUrl, Url and COM,
 * then passes the outcome back to the labels through Invoke. After a successful install, rows
 * whose model matches get a test-page button that prints a one-page text pattern to the printer
 * named by Model.
 */
using Administration.helper;
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Threading.Tasks;
using System.Windows.Forms;
using static System.Windows.Forms.LinkLabel;

namespace Administration.Controls
{
    public partial class PrinterManagement_Download : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Backing fields for the properties below. Their setters also write the labels, so they
        /// must run on the UI thread, which is why the background install sets Model through
        /// Invoke.
        /// </summary>
        private string model;
        private string state;
        private string version;
        private string sn;
        public string Model
        {
            get { return model; }
            set
            {
                model = value;
                this.TxtModel.Text = model;
            }
        }
        public string State
        {
            get { return state; }
            set
            {
                state = value;
                this.TxtState.Text = state;
            }
        }
        public string Version
        {
            get { return version; }
            set
            {
                version = value;
                this.TxtVersion.Text = version;
            }
        }
        public string SN
        {
            get { return sn; }
            set
            {
                sn = value;
                this.TxtSN.Text = sn;
            }
        }
        /// <summary>
        /// Url is read only when SilentUrl is null, empty, or does not end in "zip".
        /// </summary>
        public String Url;
        public String SilentUrl;
        private string usb;
        public string USB
        {
            get => usb;
            set => usb = value;
        }
        private string com;
        public string COM
        {
            get => com;
            set => com = value;
        }
        public PrinterManagement_Download()
        {
            components = null;
            InitializeComponent();
        }
        /// <summary>
        ///  连接类型
        /// </summary>
        private int connectType = 0;
        public int ConnectType
        {
            get { return connectType; }
            set { connectType = value; }
        }
        private void BtnInstall_Click(object sender, EventArgs e)
        {
            // The button is hidden before the task starts, so a second click can't start another
            // install. Only the failure branches show it again. On success it stays hidden, and
            // the test-page button, placed almost at the same spot, can take its place.
            BtnInstall.Visible = false;
            Button but = (Button)sender;
            try
            {
                // The designer sets Tag to "true", so parsing it with Convert.ToBoolean lets the
                // download start.
                if (Convert.ToBoolean(but.Tag.ToString()))
                {
                    //开始下载
                    this.TxtState.Text = language.Installing;
                    // A Task started with Start runs on the thread pool and nothing awaits it. The
                    // click returns at once, and every later UI change comes from DownloadInstall
                    // through Invoke.
                    Task T = new Task(() => DownloadInstall(but));
                    T.Start();
                }
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("PrinterManagement_DownloadV2init_Btn_DownloadAndInstall", ex.ToString());
            }
        }

        /// <summary>
        /// 下载安装
        /// </summary>
        /// <param name="but">下载按钮</param>
        private void DownloadInstall(Button but)
        {
            try
            {
                //开始下载
                var result = false;
                var type = "";
                // Each row keeps its own connectType. Values outside 0 to 2 log an empty type.
                switch (connectType)
                {
                    case 0:
                        type = "USB";
                        break;
                    case 1:
                        type = "COM";
                        break;
                    case 2:
                        type = "Network";
                        break;
                    default:
                        break;
                }
                //获取信息
                LogHelper.eventLogUpdata(type, Model);
                LogHelper.eventLogUpdata(type, Version);
                //静默安装
                if (SilentUrl != null && SilentUrl != "" && SilentUrl.Substring(SilentUrl.Length - 3, 3) == "zip")
                {
                    // A non-empty COM selects the Bluetooth path. That path can rewrite the model
                    // through ref, and the rewritten value is pushed back through Model, on the UI
                    // thread, so the label updates too.
                    if (COM != "" && COM != null)
                    {
                        // Only a SilentUrl whose last three characters are exactly "zip" reaches
                        // here, so "pkg.zip" does but "pkg.ZIP" does not. The copy to temp is
                        // needed because a property can't be passed by ref.
                        var temp = Model;
                        result = helper.HttpDown.HttpDownloadBluetooth(SilentUrl, COM, ref temp);
                        this.Invoke(new Action(() => Model = temp));
                    }
                    else
                    {
                        // Without a COM value, the silent download gets the model name. The unplug
                        // notice is shown only when that download reports success.
                        result = helper.HttpDown.HttpDownloadSilent(SilentUrl, Model);
                        if (result) Public.Tipsshow(language.UnpluggingUSB);
                    }
                }
                else
                {
                    //普通安装
                    if (Url.Substring(Url.Length - 3, 3) == "zip")
                    {
                        // Normal install: a Url ending in "zip" goes to HttpDownload, and any
                        // other ending goes to HttpDownloadExe.
                        result = helper.HttpDown.HttpDownload(Url);
                    }
                    else
                        result = helper.HttpDown.HttpDownloadExe(Url);
                }
                // Runs on the UI thread through the Invoke below, so the result captured by the
                // background task can be written to the labels. The string argument is not read.
                Action<string> action = (x) =>
                {
                    if (!result)
                    {
                        TxtState.Text = language.InstallationFailure;
                        BtnInstall.Visible = true;
                    }
                    else
                    {   
                        // The test-page check below reads the model field. On the Bluetooth path
                        // it already holds the rewritten name, because that earlier Invoke
                        // finished before this point. Models without "20B" or "M0630" end with
                        // only the success text.
                        TxtState.Text = language.SuccessfulInstallation;
                        //打印测试页显示
                        if (model.Contains("20B") || model.Contains("M0630"))
                            BtnPrintTestPage.Visible = true;
                    }

                };
                // Invoke blocks this worker thread until the UI thread has run the action.
                this.Invoke(action, "");
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("PrinterManagement_DownloadV2init_Btn_DownloadAndInstall", ex.ToString());
                // As on the success path, the label and button are set on the UI thread, and the
                // button comes back so the install can be tried again.
                this.Invoke(new Action(() =>
                {
                    TxtState.Text = language.InstallationFailure;
                    BtnInstall.Visible = true;
                }));
            }
        }

        /// <summary>
        /// Replaces the designer's button texts with the texts from language when the control
        /// loads.
        /// </summary>
        private void PrinterManagement_Download_Load(object sender, EventArgs e)
        {
            this.BtnInstall.Text = language.Install;
            this.BtnPrintTestPage.Text = language.PrintTestPage;
        }
        /// <summary>
        /// 打印测试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPrintTestPage_Click(object sender, EventArgs e)
        {
            try
            {
                using (PrintDocument pd = new PrintDocument())
                {
                    // The printer is chosen by the queue name that equals the row's model. Any
                    // error from printing is logged and shown as a tip.
                    pd.PrinterSettings.PrinterName = model;
                    pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);
                    // Print raises PrintPage. The handler never sets HasMorePages, so exactly one
                    // page is printed.
                    pd.Print();
                }
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("PrinterManagement_DownloadV2_BtnPrintTestPage_Click", ex.ToString());
                SimpleLog.Log(ex.Message);
                Public.Tipsshow(ex.Message);
            }
        }

        /// <summary>
        /// 内容打印
        /// </summary>
        /// <param name="s"></param>
        /// <param name="args"></param>
        private void pd_PrintPage(object s, PrintPageEventArgs args)
        {
            // Builds the page as one string: three message lines, then a 19-row pattern built with
            // N = 10.
            string str = "";
            str += language.TestPageMsg1 + "\r\n";
            str += language.TestPageMsg2 + "："+ model + "\r\n";
            str += language.TestPageMsg3 + "\r\n";
            int N = 10;
            // Upper half: row x has 10 - x "++" pairs, then x "--" pairs, so each row is 20
            // characters. Row x = 1 has 9 "++" and 1 "--"; row x = 10 has 10 "--".
            for (int x = 1; x <= N; x++)//上三角
            {
                for (int y = 1; y <= (N - x); y++)
                {
                    str += "++";
                }
                for (int y = 1; y <= x; y++)
                {
                    str += "--";
                }
                str += "\r\n";
            }
            // Lower half: row x has x - 1 "++", then 10 - x "--", so each row is 18 characters.
            // Row x = 1 has 9 "--"; row x = 9 has 8 "++" and 1 "--". The "--" run shrinks from 9
            // back to 1.
            for (int x = 1; x <= (N - 1); x++)//下三角
            {
                for (int y = 1; y < x; y++)
                {
                    str += "++";
                }
                for (int y = (N - 1); y >= x; y--)
                {
                    str += "--";
                }
                str += "\r\n";
            }

            // Text is drawn with grid-fitted one-bit rendering in a bold 13-point font. The string
            // is drawn from point (10, 10) with no layout rectangle, so lines break only at the
            // "\r\n" separators.
            args.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            using (Font font = new Font("宋体", 13, FontStyle.Bold))
                args.Graphics.DrawString(str, font, Brushes.Black, new Point(10, 10));
        }
    }
}
