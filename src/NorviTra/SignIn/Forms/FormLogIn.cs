/*
 * Collects an account and password and signs in: the constructor takes label texts from the
 * language strings and the button colour from SignInStruct, and the click handler lets only a
 * trimmed e-mail or phone number through to SignInLogIn.Login, closing with DialogResult.OK when
 * Success reads "true" in any letter case and otherwise showing the reply's Reason.
 */
using NorviTra.SignIn;
using System;
using System.Net;
using System.Windows.Forms;

namespace SignIn.Forms
{
    /// <summary>
    /// 登陆窗体：邮箱或手机号账户与密码，成功时以 DialogResult.OK 关闭
    /// </summary>
    public partial class FormLogIn : Form
    {
        public FormLogIn()
        {
            InitializeComponent();
            LblAccount.Text = language._Account;
            LblPassword.Text = language._Password;
            BtnSignIn.BackColor = SignInStruct.BackgroundColor;
        }

        private void BtnSignIn_Click(object sender, EventArgs e)
        {
            string account = TxtAccount.Text.Trim();
            if (!SignInPublic.IsEmail(account) && !SignInPublic.IsPhoneNumber(account))
            {
                Administration.helper.Public.Tipsshow(language._Petca);
                return;
            }
            try
            {
                SignInJson.RegistrationReturn1 reply = SignInLogIn.Login(account, TxtPassword.Text);
                // A null reply leaves the dialog open and shows nothing.
                if (reply == null)
                    return;
                if (reply.Success.ToLower() == "true")
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
                else
                    Administration.helper.Public.Tipsshow(reply.Reason);
            }
            catch (WebException ex)
            {
                // Only a WebException is caught here; it is logged and shown as a network error.
                Administration.helper.LogHelper.eventErrorLogUpdata("FormLogIn_BtnSignIn_Click", ex.ToString());
                Administration.helper.Public.Tipsshow(language._NetStatusError);
            }
        }
    }
}
