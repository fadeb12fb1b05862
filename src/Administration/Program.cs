/*
 * Starts a Windows Forms administration tool. It hooks handlers for exceptions on the UI thread
 * and elsewhere in the app domain, then checks whether the current Windows user holds the
 * Administrator role. If so, it runs the main form; if not, it relaunches its own executable
 * through the shell with a verb from helper.language and returns. Both handlers log the exception
 * through SimpleLog and show a localized message, and any failure in doing so goes to LogHelper.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;

namespace Administration
{
    internal static class Program
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Main()
        {
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            // This must run before any control is created, which is why it comes before MainForm
            // is built, or it throws InvalidOperationException.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
           
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The form is built even when the user is not an administrator, but it is only shown
            // on the administrator branch.
            MainForm form = new MainForm();
            //强制以管理员身份运行
            WindowsIdentity current = WindowsIdentity.GetCurrent();
            Application.EnableVisualStyles();
            WindowsPrincipal principal = new WindowsPrincipal(current);
            //此处判断是否是以管理员身份运行，如果不是重新打开程序
            if (principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                Application.Run(form);
            }
            else
            {
                //以管理员身份运行
                ProcessStartInfo Proc = new ProcessStartInfo();
                // The Verb property only takes effect when the shell launches the process, so this
                // must stay true.
                Proc.UseShellExecute = true;
                Proc.WorkingDirectory = Environment.CurrentDirectory;
                Proc.FileName = Application.ExecutablePath;
                Proc.Verb = helper.language.RunAsAdmin;
                try
                {
                    // If the launch fails, for example because elevation is declined, the empty
                    // catch ignores it and Main returns, so the process ends with no window.
                    Process.Start(Proc);
                }
                catch
                {

                }
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                var ex = e.ExceptionObject as Exception;
                SimpleLog.Log(ex);
                string msg = string.Format(Environment.NewLine + helper.language.ErrorMsg3, ex.Message);
                MessageBox.Show(msg);
            }
            catch (Exception ex)
            {
                Administration.helper.LogHelper.eventErrorLogUpdata("CurrentDomain_UnhandledException", ex.ToString());
            }

        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            try
            {
                SimpleLog.Log(e.Exception);
                string msg = "";
                // This is an exact, case-sensitive match, so any other wording falls through to
                // the generic message.
                if (e.Exception.Message == "This operation returned because the timeout period expire") //蓝牙
                    msg = string.Format(Environment.NewLine + helper.language.ErrorMsg3, helper.language.BlueToothError);
                else
                    msg = string.Format(Environment.NewLine + helper.language.ErrorMsg3, e.Exception.Message);
                // Unlike the app-domain handler, this one shows the text through
                // helper.Public.Tipsshow rather than a MessageBox.
                helper.Public.Tipsshow(msg);
            }
            catch(Exception ex)
            {
                // The tag names which handler failed, since both handlers write to the same log.
                Administration.helper.LogHelper.eventErrorLogUpdata("Application_ThreadExceptionNew", ex.ToString());
            }
            
        }

       
    }
}
