/*
 * Builds the management window from Printers.xml. The printer list is read once into a field that
 * feeds both the printer-management rows made in the constructor and the installed-driver rows
 * rebuilt whenever that tab is opened. The toolbar buttons switch tabs, start sign-in and show a
 * guide over the toolbar. On the firmware tab, Start runs a download on a background task through
 * the shared printerHandle. Status events are marshalled back to the UI thread by
 * PrinterHandle_DownloadAction, and Cancel only raises StopFlag.
 */
using Administration.Controls;
using Administration.helper;
using Administration.NavigationPage;
using NorviTra.SignIn;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using XML;

namespace Administration
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// One handle serves every Start run; Cancel reaches the running download only through its
        /// StopFlag.
        /// </summary>
        private PrinterHandle printerHandle = new PrinterHandle();
        /// <summary>
        /// Field initializers run before the constructor body, so the list is ready for the row
        /// loop; a missing or malformed Printers.xml makes Load throw and the form is never built.
        /// </summary>
        private XmlNodeList printers = ReadPrinters();

        public MainForm()
        {
            InitializeComponent();
            // USB goes in first, so index 0, selected below, exists even when there are no serial
            // ports.
            CmbPort.Items.Add("USB");
            foreach (string port in SerialPortObject.GetSerialPortList())
            {
                // Each serial port becomes one setting string; a port named COM3 gives
                // COM,COM3,9600,None,8,One.
                CmbPort.Items.Add("COM," + port + ",9600,None,8,One");
            }
            CmbPort.SelectedIndex = 0;
            CmbMethod.SelectedIndex = 0;
            foreach (XmlElement printer in printers)
            {
                PrinterManagement_Download row = new PrinterManagement_Download();
                row.Model = printer.GetAttribute("Model");
                row.State = printer.GetAttribute("State");
                row.Version = printer.GetAttribute("Version");
                row.SN = printer.GetAttribute("SN");
                row.Url = printer.GetAttribute("Url");
                row.SilentUrl = printer.GetAttribute("SilentUrl");
                row.COM = printer.GetAttribute("COM");
                // GetAttribute returns an empty string for a missing attribute and Convert.ToInt32
                // throws on that, so every Printer element needs a numeric ConnectType.
                row.ConnectType = Convert.ToInt32(printer.GetAttribute("ConnectType"));
                PanelPrinterManagement.Controls.Add(row);
            }
        }

        /// <summary>
        /// 读取打印机配置文件(程序目录下的 Printers.xml)
        /// </summary>
        private static XmlNodeList ReadPrinters()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(AppDomain.CurrentDomain.BaseDirectory + "Printers.xml");
            return doc.DocumentElement.SelectNodes("Printer");
        }

        /// <summary>
        /// 已安装的打印机，每次显示页面时重新生成
        /// </summary>
        private void LoadDriverInstallation()
        {
            // Index 0 is the designer's title control and stays; disposing a control removes it
            // from the panel, so the count drops each pass and the loop ends.
            while (PanelDriverInstallation.Controls.Count > 1)
            {
                PanelDriverInstallation.Controls[1].Dispose();
            }
            foreach (string name in Public.InitLocalprinter())
            {
                // An entry with no attributes gives "" where the file has no such model.
                XmlElement printer = new XmlDocument().CreateElement("Printer");
                foreach (XmlElement p in printers)
                {
                    // There is no break, so when several elements share a model name the last one
                    // wins.
                    if (p.GetAttribute("Model") == name)
                        printer = p;
                }
                DriverInstallation_WasInstalled row = new DriverInstallation_WasInstalled();
                row.Model = name;
                row.State = helper.language.SuccessfulInstallation;
                row.Version = printer.GetAttribute("Version");
                row.Description = printer.GetAttribute("Description");
                row.Url = printer.GetAttribute("Url");
                row.SilentUrl = printer.GetAttribute("SilentUrl");
                PanelDriverInstallation.Controls.Add(row);
            }
        }

        private void BtnPrinterManagement_Click(object sender, EventArgs e)
        {
            TabMain.SelectedTab = TabPrinterManagement;
        }

        private void BtnDriverInstallation_Click(object sender, EventArgs e)
        {
            LoadDriverInstallation();
            TabMain.SelectedTab = TabDriverInstallation;
        }

        private void BtnFirmwareUpdate_Click(object sender, EventArgs e)
        {
            TabMain.SelectedTab = TabFirmwareUpdate;
        }

        private void BtnSignIn_Click(object sender, EventArgs e)
        {
            SignInPublic.urlRegister = XmlOperatee.ReadConfig("urlRegister");
            string accountNumber, userId, head_pic, phone, email, token, userName;
            // Only userName is used from the out values, and the button text changes only when
            // Signin returns true.
            if (SignInLogIn.Signin(Default._DefaultLanguage, Struct.appKey, XmlOperatee.ReadConfig("appId"), Color.FromArgb(49, 98, 254),
                out accountNumber, out userId, out head_pic, out phone, out email, out token, out userName))
            {
                BtnSignIn.Text = userName;
            }
        }

        /// <summary>
        /// 新手向导：WPF 类型只在此方法中使用
        /// </summary>
        private void BtnGuide_Click(object sender, EventArgs e)
        {
            List<GuideObject> guideObjects = new List<GuideObject>();
            // Count - 1 leaves out the last item, the Guide button itself, so each of the other
            // four buttons gets one step.
            for (int i = 0; i < ToolStripMain.Items.Count - 1; i++)
            {
                guideObjects.Add(new GuideObject
                {
                    GuideControl = ToolStripMain,
                    GuideButtonIndex = i,
                    GuideTitle = ToolStripMain.Items[i].Text,
                    GuideContent = ToolStripMain.Items[i].ToolTipText
                });
            }
            new SimpleGuide.GuideWin(guideObjects, this).ShowDialog();
        }

        private void BtnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                    TxtFile.Text = dialog.FileName;
            }
        }

        /// <summary>
        /// 固件/字库下载：端口设置 USB、COM,... 或 NET,ip,port
        /// </summary>
        private void BtnStart_Click(object sender, EventArgs e)
        {
            // Control values are copied on the UI thread before Task.Run, because the worker must
            // not touch controls.
            string setting = CmbPort.Text;
            string file = TxtFile.Text;
            int method = CmbMethod.SelectedIndex;
            // The button stays disabled until the finally block below, which blocks a second run;
            // StopFlag is reset so an earlier Cancel does not stop this run.
            BtnStart.Enabled = false;
            printerHandle.StopFlag = false;
            Task.Run(() =>
            {
                try
                {
                    // CmbPort is editable, so a typed setting starting with NET, in any case or
                    // after spaces, goes to TcpObject; USB and COM settings go to
                    // CreatePrinterObject.
                    PrinterObject port = setting.Trim().ToUpper().StartsWith("NET") ? new TcpObject(setting) : PrinterObject.CreatePrinterObject(setting);
                    printerHandle.SetPrinter(port);
                    printerHandle.ClearDelegate();
                    // += adds a subscription on every run, so it comes after ClearDelegate.
                    printerHandle.DownloadAction += PrinterHandle_DownloadAction;
                    switch (method)
                    {
                        case 0: printerHandle.PrinterUpdate_Bin(file); break;
                        case 1: printerHandle.PrinterUpdate_Bin_R42P(file); break;
                        case 2: printerHandle.PrinterUpdate_Bluetooth(file); break;
                        default: printerHandle.DownloadFont(file); break;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including one raised while creating the port, is shown as a
                    // status line through the same handler.
                    PrinterHandle_DownloadAction(DownloadStatus.Exception, new object[] { ex.Message });
                }
                finally
                {
                    printerHandle.Dispose();
                    // The finally block runs on the worker thread, so re-enabling the button goes
                    // through Invoke.
                    this.Invoke(new Action(() => BtnStart.Enabled = true));
                }
            });
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            printerHandle.StopFlag = true;
        }

        private void PrinterHandle_DownloadAction(DownloadStatus ActionType, object ActionParam)
        {
            object[] objs = ActionParam as object[];
            // Events arrive from the worker thread; Invoke waits while the UI thread applies them.
            this.Invoke(new Action(() =>
            {
                switch (ActionType)
                {
                    case DownloadStatus.Start:
                        // A Start event carries the status text in objs[0] and the total in
                        // objs[1], which becomes the bar maximum.
                        ProgressDownload.Maximum = Convert.ToInt32(objs[1]);
                        ProgressDownload.Value = 0;
                        LblStatus.Text = objs[0].ToString();
                        break;
                    case DownloadStatus.Progress:
                        // The value is clamped because a ProgressBar throws when Value exceeds
                        // Maximum; with Maximum 100, a report of 120 shows as 100.
                        ProgressDownload.Value = Math.Min(Convert.ToInt32(objs[1]), ProgressDownload.Maximum);
                        LblStatus.Text = objs[0].ToString();
                        break;
                    case DownloadStatus.Exception:
                        LblStatus.Text = ActionType + ": " + objs[0];
                        break;
                    default:
                        LblStatus.Text = ActionType.ToString();
                        break;
                }
            }));
        }
    }
}
