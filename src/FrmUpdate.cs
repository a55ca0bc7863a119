/*
 * Checks the local version against the update server and, if the server has a newer one, downloads
 * every listed package, verifies each one against its MD5, unzips them all into the update folder,
 * then replaces components as UpdateList.xml directs and writes the new version to the config
 * file. The work runs on bgwUpdate once the form is shown, and each label change goes back to the
 * UI thread through SetText. Result is set to true only when the program is already current or the
 * update has finished, and only then does the completed handler start the program in runArgs and
 * close the form.
 */
using ObbeRio.Common;
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace ObbeRio
{
    public partial class FrmUpdate : Form
    {
        /// <summary>
        /// 更新结束后启动的程序及其参数，args[0]为程序路径
        /// </summary>
        private readonly string[] runArgs;

        /// <summary>
        /// Passes an empty array, so runArgs is never null here and no program is started after the
        /// update.
        /// </summary>
        public FrmUpdate() : this(new string[0])
        {
        }

        public FrmUpdate(string[] args)
        {
            InitializeComponent();
            runArgs = args;
        }

        private void FrmUpdate_Shown(object sender, EventArgs e)
        {
            bgwUpdate.RunWorkerAsync();
        }

        /// <summary>
        /// 后台更新，更新完成或已是最新版本时Result为true
        /// </summary>
        private void bgwUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                string localVer = UIConfig.SYS_Version;
                SetText(lblVersion, "当前版本：" + localVer);
                SetText(lblStatus, "正在检查最新版本…");
                string lastVer = new UpdateAPI().GetUpdateLastVer();
                // A null or empty answer ends the work with Result still null, so the completed
                // handler starts nothing and the form stays open showing this message.
                if (string.IsNullOrEmpty(lastVer))
                {
                    SetText(lblStatus, "无法连接更新服务器，请检查网络或联系管理员！");
                    return;
                }
                SetText(lblVersion, "当前版本：" + localVer + "    最新版本：" + lastVer);
                // A server version that is equal or lower counts as current. For example, local
                // and server both at "Ver1.0.1" skip every download.
                if (Comm.GetVerToNum(lastVer) <= Comm.GetVerToNum(localVer))
                {
                    SetText(lblStatus, "已是最新版本！");
                    e.Result = true;
                    return;
                }

                string updateDir = Application.StartupPath + UIConfig.SYS_XmlDir;
                DataTable dtFiles = new UpdateAPI().GetUpdateList();
                Invoke((MethodInvoker)delegate
                {
                    foreach (DataRow row in dtFiles.Rows)
                    {
                        dgvUpdateList.Rows.Add(row["FileName"], FileHelper.ConvertFileLength(Convert.ToInt64(row["FileSize"])), row["DataTime"]);
                    }
                });
                //下载并校验更新包
                foreach (DataRow row in dtFiles.Rows)
                {
                    string fileName = row["FileName"].ToString();
                    string zipFile = Path.Combine(updateDir, fileName);
                    SetText(lblStatus, "正在下载：" + fileName);
                    using (WebClient client = new WebClient())
                    {
                        // The URL is SYS_ServerUrl and the file name joined with no separator
                        // added, so the server URL must end with its own separator.
                        client.DownloadFile(UIConfig.SYS_ServerUrl + fileName, zipFile);
                    }
                    // Every package is downloaded and checked before any is unzipped, so one bad
                    // checksum stops the update before anything is extracted or replaced.
                    if (FileHelper.MD5File(zipFile) != row["MD5"].ToString())
                    {
                        throw new Exception("文件校验失败：" + fileName);
                    }
                }
                //解压更新包
                foreach (DataRow row in dtFiles.Rows)
                {
                    SetText(lblStatus, "正在解压：" + row["FileName"]);
                    new UnZipClass().UnZip(Path.Combine(updateDir, row["FileName"].ToString()), updateDir + Path.DirectorySeparatorChar, bgwUpdate, e);
                }
                //按清单更新组件
                MComponent mComponent = (MComponent)XmlHelper.LoadFromXml(Path.Combine(updateDir, "UpdateList.xml"), typeof(MComponent));
                foreach (Common.Component component in mComponent.Components)
                {
                    SetText(lblStatus, "正在更新：" + component.Name);
                    UpdateComponent.ReplaceFile(component, updateDir);
                }
                // The version is written only after every component is replaced, so any exception
                // above leaves the old version recorded, and the next run tries the update again.
                BaseConfig.UpdateNode(Application.StartupPath + UIConfig.SYS_XmlFile_Config, "/VerInfo/Ver", lastVer);
                UIConfig.SYS_Version = lastVer;
                SetText(lblVersion, "当前版本：" + lastVer);
                SetText(lblStatus, "更新完成！");
                e.Result = true;
            }
            catch (Exception ex)
            {
                // The failure shows its message and is logged. Result stays null, so no program is
                // started.
                SetText(lblStatus, ex.Message);
                ErroOper.InsertErro("FrmUpdate", ex.Message);
            }
        }

        private void bgwUpdate_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            pbUpdate.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// 更新结束后启动程序并关闭窗口
        /// </summary>
        private void bgwUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Result is null after a failure or when the server can't be reached. The first
            // argument is the program path, and the rest are passed on as its arguments.
            if (e.Result != null && runArgs.Length > 0)
            {
                Comm.RunProcess(runArgs[0], Path.GetFileName(runArgs[0]), runArgs.Skip(1).ToArray());
                Close();
            }
        }

        private void SetText(Control control, string text)
        {
            // Invoke blocks the worker until the UI thread has set the text, because controls may
            // only be touched from the thread that created them.
            Invoke((MethodInvoker)delegate { control.Text = text; });
        }
    }
}
