/*
 * Installs one updated component described by a Component node. It first closes processes named by
 * the node, then runs a batch file, runs an installer executable, re-registers a COM file or
 * simply overwrites the installed copy. The installed path is OSInfo.GetOSProgramPath() plus the
 * component's Path and Name; the source is the same Name inside the download folder. Flags on
 * Component are strings tested against "1", and fixed sleeps separate the steps.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using PellaNex.Utils.Helper;

namespace ObbeRio.Common
{
    public class UpdateComponent
    {
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool ShowWindow(IntPtr hWnd, uint nCmdShow);
        /// <summary>
        /// 覆盖文件
        /// </summary>
        /// <param name="mComponent">文件节点类</param>
        /// <param name="OrgPath">更新文件目录</param>
        public static void ReplaceFile(Component mComponent, string OrgPath)
        {
            bool blResult = false;

            if (mComponent == null)
            {
                return;
            }

            #region 文件路径和参数改造
            // Both paths are built by plain concatenation: program folder, then Path, then a
            // backslash and Name. OrgPath is reassigned to the source file inside the download
            // folder.
            string filePath = OSInfo.GetOSProgramPath() + mComponent.Path + "\\" + mComponent.Name;
            OrgPath = OrgPath + "\\" + mComponent.Name;//更新文件目录
            #endregion
            //检测是否需要杀进行，并将其杀掉
            if (mComponent.NeedKill.Trim() == "1")
            {
                // Process holds comma-separated names, and each should include ".exe", because
                // both the lookup table and Comm's matching expect it.
                string[] ProcessName = mComponent.Process.Split(',');
                foreach (string strpro in ProcessName)
                {
                    ///如果进程在needKillProcess该进程并进程未关闭
                    while (BaseConfig.needKillProcess.ContainsKey(strpro.ToUpper().Trim())
                    && Comm.ProcessIsActive(strpro.Trim()))
                    {
                        string[] strTip = BaseConfig.needKillProcess[strpro.ToUpper().Trim()].Split('|');
                        MessageBox.Show(strTip[0], strTip[1], MessageBoxButtons.OK);
                    }
                    // Runs for every listed name, so any instance still open is force-killed. A
                    // one-second pause follows before the next name or the file work.
                    Comm.KillProcess(strpro);
                    Thread.Sleep(1000);
                }
            }

            //Bat安装方式
            if (mComponent.IsBat.Trim() == "1")
            {
                RunBat(mComponent, OrgPath);
                return;
            }

            //Exe安装方式
            if (mComponent.IsExe.Trim() == "1")
            {
                RunProcess(OrgPath);
                return;
            }
            //如果为OCX文件则执行特定操作
            if (mComponent.NeedReg.Trim() == "1")
            {
                // OcxUpdate always returns true, so the plain copy below runs only when NeedReg is
                // not "1".
                blResult = OcxUpdate(mComponent, filePath, OrgPath);
            }
            //如果文件未更新则直接覆盖
            if (!blResult)
            {
                FileHelper.CopySingleFile(OrgPath, filePath);
            }
        }

        /// <summary>
        ///  Ocx更新操作
        /// </summary>
        /// <param name="mComponent">节点组件对象</param>
        /// <param name="targPath">目标路径用于反注册文件，目标文件之前版本的路径</param>
        /// <param name="orgPath">源文件路径用于覆盖新版本的文件</param>
        /// <returns></returns>
        private static bool OcxUpdate(Component mComponent, string targPath, string orgPath)
        {
            bool result = false;
            //如果文件存在则先反注册组件
            if (System.IO.File.Exists(targPath))
            {
                try
                {
                    // IsAsm selects RegAsm for managed assemblies instead of regsvr32.
                    if (mComponent.IsAsm == "1")
                    {
                        OCXReg.NetUNRegister(targPath);
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        OCXReg.UNRegister(targPath);
                        Thread.Sleep(1000);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    ErroOper.InsertErro("反注册：" + targPath, ex.Message);
                }

            }
            ///来源文件存在则复制覆盖已有文件
            ///如果失败则标识被选中，直接覆盖
            ///否则复制覆盖文件
            if (!result)
            {
                try
                {
                    FileHelper.CopySingleFile(orgPath, targPath);
                    Thread.Sleep(500);
                }
                catch (Exception ex)
                {
                    ErroOper.InsertErro("覆盖文件：" + targPath, ex.Message);
                    MessageBox.Show(ex.Message);
                    // A failed copy is retried once after the message box is dismissed. If the
                    // retry also fails, the exception escapes to ReplaceFile's caller and
                    // registration is skipped.
                    FileHelper.CopySingleFile(orgPath, targPath);
                    Thread.Sleep(500);
                }
            }
            // From here on the method reports success, even if the registration below fails.
            result = true;
            //覆盖完成后及时注册
            try
            {
                if (mComponent.IsAsm == "1")
                {
                    OCXReg.NetRegister(targPath);
                    Thread.Sleep(1000);
                }
                else
                {
                    OCXReg.Register(targPath);
                    Thread.Sleep(1000);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                ErroOper.InsertErro("注册：" + targPath, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// 运行Bat的方式安
        /// </summary>
        /// <param name="mComponent">Bat文件节点</param>
        /// <param name="OrgPath">Bat文件旧路径</param>
        private static void RunBat(Component mComponent, string OrgPath)
        {
            // The batch file is first copied to the installed location, then run from there, and
            // the caller waits until it exits.
            string filePath = OSInfo.GetOSProgramPath() + mComponent.Path + "\\" + mComponent.Name;
            FileHelper.CopySingleFile(OrgPath, filePath);
            RunProcess(filePath);
        }

        /// <summary>
        /// 运行应用程序（主要用于运行程序）
        /// </summary>
        /// <param name="Path"></param>
        private static void RunProcess(string Path)
        {
            try
            {
                Process myprocess = new Process();
                myprocess.StartInfo.FileName = Path;
                myprocess.StartInfo.CreateNoWindow = true;
                myprocess.StartInfo.UseShellExecute = false;
                myprocess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                myprocess.Start();
                // Waits for the program to exit, so ReplaceFile does not return while an installer
                // or batch file is still running. Launch failures are only logged.
                myprocess.WaitForExit();
            }
            catch (Exception ex)
            {
                ErroOper.InsertErro("RunProcess：" + Path, ex.Message);
            }
        }
    }
}
