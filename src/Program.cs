/*
 * Starts the update form only with administrator rights. Main checks whether the current Windows
 * user is in the Administrators role. If so, it runs FrmUpdate, passing the command-line arguments
 * when there are any. Otherwise it relaunches this same executable with the "runas" verb so
 * Windows shows the UAC prompt, and then returns, which ends the non-elevated process.
 */
using PellaNex.Utils.Helper;
using ObbeRio.Common;
using System;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;

namespace ObbeRio
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            //管理器权限运行
            WindowsIdentity current = WindowsIdentity.GetCurrent();
            WindowsPrincipal windowsPrincipal = new WindowsPrincipal(current);
            //判断当前登录用户是否为管理员  
            bool runAsAdmin = windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);

            if (args.Length > 0)
            {
                if (runAsAdmin)
                {
                    // The arguments are handed to the form only in the elevated process.
                    Application.Run(new FrmUpdate(args));
                }
                else
                {
                    RunAdmin(args);
                }
            }
            else
            {
                if (runAsAdmin)
                {
                    Application.Run(new FrmUpdate());
                }
                else
                {
                    // Here args is empty, so the elevated copy starts without arguments and takes
                    // the FrmUpdate() path.
                    RunAdmin(args);
                }
            }
        }

        
        private static void RunAdmin(string[] Args)
        {
            // If the user declines the UAC prompt, Process.Start throws, and nothing in RunAdmin
            // or Main catches it. Each argument goes through Comm.QuoteArg before the arguments
            // are joined with spaces into the single string the new process parses.
            System.Diagnostics.ProcessStartInfo processInfo = new System.Diagnostics.ProcessStartInfo();
            //设置运行文件  
            processInfo.FileName = Application.ExecutablePath;
            //设置执行参数  
            processInfo.Arguments = string.Join(" ", Args.Select(Comm.QuoteArg));
            //设置启动动作运行权限：管理员  
            processInfo.Verb = "runas";
            //如果不是管理员，则启动UAC  
            System.Diagnostics.Process.Start(processInfo);
        }
    }
}
