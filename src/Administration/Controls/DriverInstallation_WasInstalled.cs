/*
 * A list-row control for one installed driver: it shows its model, state, version and description,
 * and offers reinstall and uninstall buttons. Both actions run their work on a separate Task and
 * report back through Invoke, because the helper calls block and labels may only be changed on the
 * UI thread. Reinstall picks a silent cab, cab or exe download from SilentUrl and Url. Uninstall
 * only starts when the local printer list holds Model, and it re-checks that list afterwards to
 * pick the final state text.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Administration.Controls
{
    public partial class DriverInstallation_WasInstalled : UserControl
    {
        private string model;
        private string state;
        private string version;
        private string description;

        /// <summary>
        /// Model must not be null, since the setter calls Contains on it; a Zebra model hides
        /// reinstall and shifts the uninstall button into that slot.
        /// </summary>
        public string Model
        {
            get { return model; }
            set
            {
                model = value;

                if (model.Contains("Zebra"))
                {
                    this.BtnRenew.Visible = false;
                    this.BtnUnload.Location = new System.Drawing.Point(600, 13);
                }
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

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                this.TxtDescription.Text = description;
            }
        }

        /// <summary>
        /// Read by DownloadInstall, so both must be set, and each must be at least three characters
        /// for its Substring check, before reinstall is clicked.
        /// </summary>
        public string Url;
        public string SilentUrl;

        public DriverInstallation_WasInstalled()
        {
            InitializeComponent();
            // The same hide-and-shift layout as for Zebra models is used when the default language
            // is thai.
            if (helper.Default._DefaultLanguage == "thai")
            {
                this.BtnRenew.Visible = false;
                this.BtnUnload.Location = new System.Drawing.Point(600, 13);
            }
        }

        /// <summary>
        /// Both buttons carry Tag "true" from the designer, so Convert.ToBoolean passes; the
        /// download runs on an unawaited Task and this handler returns at once.
        /// </summary>
        private void BtnInstall_Click(object sender, EventArgs e)
        {
            BtnRenew.Visible = false;
            Button but = (Button)sender;
            try
            {
                if (Convert.ToBoolean(but.Tag.ToString()) == true)
                {
                    TxtState.Text = helper.language.Installing;
                    Task tk = new Task(() => DownloadInstall(but));
                    tk.Start();
                }
            }
            catch (Exception ex)
            {
               helper.LogHelper.eventErrorLogUpdata("安装异常",ex.ToString());
            }
        }

        /// <summary>
        /// 这里执行下载安装
        /// </summary>
        /// <param name="but"></param>
        private void DownloadInstall(Button but)
        {
            try
            {
                bool result;
                // A cab extension is tested by the last three characters: "drv.cab" gives
                // Substring(4, 3) = "cab". A string shorter than three throws, and the catch below
                // then shows failure.
                if (SilentUrl != "" && SilentUrl.Substring(SilentUrl.Length - 3, 3) == "cab")
                {
                    // Only a successful silent install shows the unplugging-USB tip.
                    result = helper.HttpDown.HttpDownloadSilent(SilentUrl, this.Model);
                    if (result)
                        helper.Public.Tipsshow(helper.language.UnpluggingUSB);
                }
                else if (Url.Substring(Url.Length - 3, 3) == "cab")
                {
                    result = helper.HttpDown.HttpDownload(Url);
                }
                else
                    result = helper.HttpDown.HttpDownloadExe(Url);

                // The result is written on the UI thread; a failed install shows the reinstall
                // button again, since the click hid it.
                Action<string> action = x =>
                {
                    if (result == false)
                    {
                        TxtState.Text = helper.language.InstallationFailure;
                        this.BtnRenew.Visible = true;
                    }
                    else
                    {
                        TxtState.Text = helper.language.SuccessfulInstallation;
                    }
                };

                this.Invoke(action, new object[] { "" });

            }
            catch (Exception ex)
            {
                helper.LogHelper.eventErrorLogUpdata("Gui安装异常", ex.ToString());
                // Set on the UI thread, and the reinstall button is shown again, as on a failed
                // install.
                this.Invoke(new Action(() =>
                {
                    TxtState.Text = helper.language.InstallationFailure;
                    this.BtnRenew.Visible = true;
                }));
            }


        }

        private void BtnUnload_Click(object sender, EventArgs e)
        {
            List<string> li = helper.Public.InitLocalprinter();
            // Nothing happens unless Model exactly matches an entry in the local printer list.
            if (!li.Contains( Model))
                return;

            // Disabled until Unload ends, so a second click cannot start a parallel uninstall.
            this.BtnUnload.Enabled = false;
            TxtState.Text = helper.language.Uninstallint;

            Task tk = new Task(new Action(Unload));
            tk.Start();
        }
        private void Unload()
        {
            try
            {
                // On the worker Task this is true and the real uninstall runs; the else branch
                // only sets the label.
                if (this.BtnUnload.InvokeRequired)
                {
                    if (model.Contains("Toshiba") || model.Contains("Zebra"))
                    {
                        // Toshiba and Zebra models need a confirmation first; declining re-enables
                        // the button and returns before the final Invoke.
                        bool isConfirmed = helper.Public.Tipsshow(helper.language.UninstallingWill);
                        if (!isConfirmed)
                        {
                            this.Invoke(new Action(() => this.BtnUnload.Enabled = true));
                            return;
                        }
                    }
                    // 0 counts as success; any other value makes the UI-thread code look up the
                    // printer list again to decide the message.
                    int Result = helper.Uninstall.UnInstallDriver(model);
                    Action<string> action = x =>
                    {
                        if (Result == 0)
                        {
                            TxtState.Text = helper.language.UninstallSuccessful;
                        }
                        else
                        {
                            TxtState.Text = helper.language.UninstallSuccessful;
                            List<string> li = helper.Public.InitLocalprinter();
                            // If the model is still listed the state is a failure; each
                            // non-matching entry sets Unloaded; an empty list leaves the success
                            // text.
                            foreach (string s in li)
                            {
                                if (s == model)
                                {
                                    this.TxtState.Text = helper.language.UninstallFailed;
                                    return;
                                }
                                TxtState.Text = helper.language.Unloaded;
                            }
                        }
                    };
                    this.Invoke(action, new object[] { "" });
                }
                else
                    TxtState.Text = helper.language.Unloaded;
            }
            catch (Exception ex)
            {
                helper.LogHelper.eventErrorLogUpdata("卸载失败", ex.ToString());
                this.Invoke(new Action(() => TxtState.Text = helper.language.UninstallFailed));

            }

            // Reached after success, failure and exceptions alike, so the button is enabled again
            // on every path except the early cancel, which does this itself.
            this.Invoke(new Action(() => this.BtnUnload.Enabled = true));
        }

        /// <summary>
        /// Button captions are replaced with the current language strings once the control loads.
        /// </summary>
        private void DriverInstallation_WasInstalled_Load(object sender, EventArgs e)
        {
            BtnRenew.Text = helper.language.Renew;
            BtnUnload.Text = helper.language.Uninstall;
        }
    }
}
