namespace Administration
{
    partial class MainForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.ToolStripMain = new System.Windows.Forms.ToolStrip();
            this.BtnPrinterManagement = new System.Windows.Forms.ToolStripButton();
            this.BtnDriverInstallation = new System.Windows.Forms.ToolStripButton();
            this.BtnFirmwareUpdate = new System.Windows.Forms.ToolStripButton();
            this.BtnSignIn = new System.Windows.Forms.ToolStripButton();
            this.BtnGuide = new System.Windows.Forms.ToolStripButton();
            this.TabMain = new Administration.Controls.TabControlExt();
            this.TabPrinterManagement = new System.Windows.Forms.TabPage();
            this.PanelPrinterManagement = new System.Windows.Forms.FlowLayoutPanel();
            this.TitlePrinterManagement = new Administration.Controls.Title();
            this.TabDriverInstallation = new System.Windows.Forms.TabPage();
            this.PanelDriverInstallation = new System.Windows.Forms.FlowLayoutPanel();
            this.TitleDriverInstallation = new Administration.Controls.Title();
            this.TabFirmwareUpdate = new System.Windows.Forms.TabPage();
            this.LblPort = new System.Windows.Forms.Label();
            this.CmbPort = new System.Windows.Forms.ComboBox();
            this.LblFile = new System.Windows.Forms.Label();
            this.TxtFile = new System.Windows.Forms.TextBox();
            this.BtnBrowse = new System.Windows.Forms.Button();
            this.LblMethod = new System.Windows.Forms.Label();
            this.CmbMethod = new System.Windows.Forms.ComboBox();
            this.BtnStart = new System.Windows.Forms.Button();
            this.BtnCancel = new System.Windows.Forms.Button();
            this.ProgressDownload = new System.Windows.Forms.ProgressBar();
            this.LblStatus = new System.Windows.Forms.Label();
            this.ToolStripMain.SuspendLayout();
            this.TabMain.SuspendLayout();
            this.TabPrinterManagement.SuspendLayout();
            this.PanelPrinterManagement.SuspendLayout();
            this.TabDriverInstallation.SuspendLayout();
            this.PanelDriverInstallation.SuspendLayout();
            this.TabFirmwareUpdate.SuspendLayout();
            this.SuspendLayout();
            // 
            // ToolStripMain
            // 
            this.ToolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BtnPrinterManagement,
            this.BtnDriverInstallation,
            this.BtnFirmwareUpdate,
            this.BtnSignIn,
            this.BtnGuide});
            this.ToolStripMain.Location = new System.Drawing.Point(0, 0);
            this.ToolStripMain.Name = "ToolStripMain";
            this.ToolStripMain.Size = new System.Drawing.Size(744, 25);
            this.ToolStripMain.TabIndex = 0;
            // 
            // BtnPrinterManagement
            // 
            this.BtnPrinterManagement.Name = "BtnPrinterManagement";
            this.BtnPrinterManagement.Text = "Printer management";
            this.BtnPrinterManagement.ToolTipText = "Install the driver of a printer model.";
            this.BtnPrinterManagement.Click += new System.EventHandler(this.BtnPrinterManagement_Click);
            // 
            // BtnDriverInstallation
            // 
            this.BtnDriverInstallation.Name = "BtnDriverInstallation";
            this.BtnDriverInstallation.Text = "Driver installation";
            this.BtnDriverInstallation.ToolTipText = "Reinstall or uninstall an installed printer.";
            this.BtnDriverInstallation.Click += new System.EventHandler(this.BtnDriverInstallation_Click);
            // 
            // BtnFirmwareUpdate
            // 
            this.BtnFirmwareUpdate.Name = "BtnFirmwareUpdate";
            this.BtnFirmwareUpdate.Text = "Firmware update";
            this.BtnFirmwareUpdate.ToolTipText = "Send firmware or a font to a printer.";
            this.BtnFirmwareUpdate.Click += new System.EventHandler(this.BtnFirmwareUpdate_Click);
            // 
            // BtnSignIn
            // 
            this.BtnSignIn.Name = "BtnSignIn";
            this.BtnSignIn.Text = "Sign in";
            this.BtnSignIn.ToolTipText = "Sign in to your account.";
            this.BtnSignIn.Click += new System.EventHandler(this.BtnSignIn_Click);
            // 
            // BtnGuide
            // 
            this.BtnGuide.Name = "BtnGuide";
            this.BtnGuide.Text = "Guide";
            this.BtnGuide.Click += new System.EventHandler(this.BtnGuide_Click);
            // 
            // TabMain
            // 
            this.TabMain.Controls.Add(this.TabPrinterManagement);
            this.TabMain.Controls.Add(this.TabDriverInstallation);
            this.TabMain.Controls.Add(this.TabFirmwareUpdate);
            this.TabMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TabMain.Location = new System.Drawing.Point(0, 25);
            this.TabMain.Name = "TabMain";
            this.TabMain.SelectedIndex = 0;
            this.TabMain.Size = new System.Drawing.Size(744, 436);
            this.TabMain.TabIndex = 1;
            // 
            // TabPrinterManagement
            // 
            this.TabPrinterManagement.Controls.Add(this.PanelPrinterManagement);
            this.TabPrinterManagement.Name = "TabPrinterManagement";
            this.TabPrinterManagement.Text = "Printer management";
            // 
            // PanelPrinterManagement
            // 
            this.PanelPrinterManagement.AutoScroll = true;
            this.PanelPrinterManagement.Controls.Add(this.TitlePrinterManagement);
            this.PanelPrinterManagement.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PanelPrinterManagement.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.PanelPrinterManagement.Name = "PanelPrinterManagement";
            this.PanelPrinterManagement.WrapContents = false;
            // 
            // TitlePrinterManagement
            // 
            this.TitlePrinterManagement.Name = "TitlePrinterManagement";
            // 
            // TabDriverInstallation
            // 
            this.TabDriverInstallation.Controls.Add(this.PanelDriverInstallation);
            this.TabDriverInstallation.Name = "TabDriverInstallation";
            this.TabDriverInstallation.Text = "Driver installation";
            // 
            // PanelDriverInstallation
            // 
            this.PanelDriverInstallation.AutoScroll = true;
            this.PanelDriverInstallation.Controls.Add(this.TitleDriverInstallation);
            this.PanelDriverInstallation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PanelDriverInstallation.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.PanelDriverInstallation.Name = "PanelDriverInstallation";
            this.PanelDriverInstallation.WrapContents = false;
            // 
            // TitleDriverInstallation
            // 
            this.TitleDriverInstallation.Name = "TitleDriverInstallation";
            // 
            // TabFirmwareUpdate
            // 
            this.TabFirmwareUpdate.Controls.Add(this.LblPort);
            this.TabFirmwareUpdate.Controls.Add(this.CmbPort);
            this.TabFirmwareUpdate.Controls.Add(this.LblFile);
            this.TabFirmwareUpdate.Controls.Add(this.TxtFile);
            this.TabFirmwareUpdate.Controls.Add(this.BtnBrowse);
            this.TabFirmwareUpdate.Controls.Add(this.LblMethod);
            this.TabFirmwareUpdate.Controls.Add(this.CmbMethod);
            this.TabFirmwareUpdate.Controls.Add(this.BtnStart);
            this.TabFirmwareUpdate.Controls.Add(this.BtnCancel);
            this.TabFirmwareUpdate.Controls.Add(this.ProgressDownload);
            this.TabFirmwareUpdate.Controls.Add(this.LblStatus);
            this.TabFirmwareUpdate.Name = "TabFirmwareUpdate";
            this.TabFirmwareUpdate.Text = "Firmware update";
            // 
            // LblPort
            // 
            this.LblPort.Location = new System.Drawing.Point(20, 20);
            this.LblPort.Name = "LblPort";
            this.LblPort.Size = new System.Drawing.Size(80, 23);
            this.LblPort.Text = "Port";
            // 
            // CmbPort
            // 
            this.CmbPort.Location = new System.Drawing.Point(110, 20);
            this.CmbPort.Name = "CmbPort";
            this.CmbPort.Size = new System.Drawing.Size(300, 23);
            this.CmbPort.TabIndex = 0;
            // 
            // LblFile
            // 
            this.LblFile.Location = new System.Drawing.Point(20, 60);
            this.LblFile.Name = "LblFile";
            this.LblFile.Size = new System.Drawing.Size(80, 23);
            this.LblFile.Text = "File";
            // 
            // TxtFile
            // 
            this.TxtFile.Location = new System.Drawing.Point(110, 60);
            this.TxtFile.Name = "TxtFile";
            this.TxtFile.Size = new System.Drawing.Size(300, 23);
            this.TxtFile.TabIndex = 1;
            // 
            // BtnBrowse
            // 
            this.BtnBrowse.Location = new System.Drawing.Point(420, 60);
            this.BtnBrowse.Name = "BtnBrowse";
            this.BtnBrowse.Size = new System.Drawing.Size(80, 25);
            this.BtnBrowse.TabIndex = 2;
            this.BtnBrowse.Text = "Browse";
            this.BtnBrowse.Click += new System.EventHandler(this.BtnBrowse_Click);
            // 
            // LblMethod
            // 
            this.LblMethod.Location = new System.Drawing.Point(20, 100);
            this.LblMethod.Name = "LblMethod";
            this.LblMethod.Size = new System.Drawing.Size(80, 23);
            this.LblMethod.Text = "Method";
            // 
            // CmbMethod
            // 
            this.CmbMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CmbMethod.Items.AddRange(new object[] {
            "Firmware",
            "R42P firmware",
            "Bluetooth firmware",
            "Font"});
            this.CmbMethod.Location = new System.Drawing.Point(110, 100);
            this.CmbMethod.Name = "CmbMethod";
            this.CmbMethod.Size = new System.Drawing.Size(300, 23);
            this.CmbMethod.TabIndex = 3;
            // 
            // BtnStart
            // 
            this.BtnStart.Location = new System.Drawing.Point(110, 140);
            this.BtnStart.Name = "BtnStart";
            this.BtnStart.Size = new System.Drawing.Size(80, 25);
            this.BtnStart.TabIndex = 4;
            this.BtnStart.Text = "Start";
            this.BtnStart.Click += new System.EventHandler(this.BtnStart_Click);
            // 
            // BtnCancel
            // 
            this.BtnCancel.Location = new System.Drawing.Point(200, 140);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(80, 25);
            this.BtnCancel.TabIndex = 5;
            this.BtnCancel.Text = "Cancel";
            this.BtnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // ProgressDownload
            // 
            this.ProgressDownload.Location = new System.Drawing.Point(110, 180);
            this.ProgressDownload.Name = "ProgressDownload";
            this.ProgressDownload.Size = new System.Drawing.Size(390, 23);
            // 
            // LblStatus
            // 
            this.LblStatus.Location = new System.Drawing.Point(110, 215);
            this.LblStatus.Name = "LblStatus";
            this.LblStatus.Size = new System.Drawing.Size(390, 23);
            // 
            // MainForm
            // 
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(744, 461);
            this.Controls.Add(this.TabMain);
            this.Controls.Add(this.ToolStripMain);
            this.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Printer Management Tool";
            this.ToolStripMain.ResumeLayout(false);
            this.ToolStripMain.PerformLayout();
            this.TabMain.ResumeLayout(false);
            this.TabPrinterManagement.ResumeLayout(false);
            this.PanelPrinterManagement.ResumeLayout(false);
            this.TabDriverInstallation.ResumeLayout(false);
            this.PanelDriverInstallation.ResumeLayout(false);
            this.TabFirmwareUpdate.ResumeLayout(false);
            this.TabFirmwareUpdate.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip ToolStripMain;
        private System.Windows.Forms.ToolStripButton BtnPrinterManagement;
        private System.Windows.Forms.ToolStripButton BtnDriverInstallation;
        private System.Windows.Forms.ToolStripButton BtnFirmwareUpdate;
        private System.Windows.Forms.ToolStripButton BtnSignIn;
        private System.Windows.Forms.ToolStripButton BtnGuide;
        private Administration.Controls.TabControlExt TabMain;
        private System.Windows.Forms.TabPage TabPrinterManagement;
        private System.Windows.Forms.FlowLayoutPanel PanelPrinterManagement;
        private Administration.Controls.Title TitlePrinterManagement;
        private System.Windows.Forms.TabPage TabDriverInstallation;
        private System.Windows.Forms.FlowLayoutPanel PanelDriverInstallation;
        private Administration.Controls.Title TitleDriverInstallation;
        private System.Windows.Forms.TabPage TabFirmwareUpdate;
        private System.Windows.Forms.Label LblPort;
        private System.Windows.Forms.ComboBox CmbPort;
        private System.Windows.Forms.Label LblFile;
        private System.Windows.Forms.TextBox TxtFile;
        private System.Windows.Forms.Button BtnBrowse;
        private System.Windows.Forms.Label LblMethod;
        private System.Windows.Forms.ComboBox CmbMethod;
        private System.Windows.Forms.Button BtnStart;
        private System.Windows.Forms.Button BtnCancel;
        private System.Windows.Forms.ProgressBar ProgressDownload;
        private System.Windows.Forms.Label LblStatus;
    }
}
