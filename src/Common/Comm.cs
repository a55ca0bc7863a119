/*
 * Process and version utilities for the updater: turning a version string into a comparable
 * integer, finding, killing and starting processes by executable name, and quoting command-line
 * arguments. Every process lookup compares Process.ProcessName, lowercased with ".exe" appended,
 * to the given name lowercased. Callers therefore pass names with the extension, in any case.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace ObbeRio.Common
{
    public class Comm
    {
        /// <summary>
        /// 将版本变为数字
        /// </summary>
        /// <param name="str">版本字符串1.0.0</param>
        /// <returns></returns>
        public static int GetVerToNum(string str)
        {
            // Example: "Ver1.2.10" lowercases to "ver1.2.10", drops "ver" and splits into 1, 2 and
            // 10. One-digit parts get a leading zero, giving "01"+"02"+"10" = "010210", which
            // parses as 10210. The integers keep version order as long as no part exceeds two
            // digits.
            string[] strVersion = str.ToLower().Replace("ver", string.Empty).Split('.');
            if (strVersion.Length < 3)
            {
                // Fewer than three dot-separated parts yields 0 instead of an exception. A
                // non-numeric part still makes int.Parse throw.
                return 0;
            }

            string first = strVersion[0].Length > 1 ? strVersion[0] : "0" + strVersion[0];
            string second = strVersion[1].Length > 1 ? strVersion[1] : "0" + strVersion[1];
            string third = strVersion[2].Length > 1 ? strVersion[2] : "0" + strVersion[2];
            return int.Parse(first+second+third);
        }
        /// <summary>
        /// 将进程杀死
        /// </summary>
        /// <param name="processname">程序名称</param>
        public static void KillProcess(string processname)
        {
            Process[] myproc = Process.GetProcesses();
            foreach (Process item in myproc)
            {
                // ProcessName has no extension, which is why ".exe" is appended. Every matching
                // process is killed, not only the first.
                if (item.ProcessName.ToLower() + ".exe" == processname.ToLower())
                {
                    for (int i = 0; i < item.Threads.Count; i++)
                        item.Threads[i]?.Dispose();
                    item.StartInfo.Arguments = "";
                    item.StartInfo.WorkingDirectory = "";
                    item.StartInfo.UseShellExecute = false;
                    item.StartInfo.RedirectStandardInput = true;
                    item.StartInfo.RedirectStandardOutput = true;
                    item.StartInfo.RedirectStandardError = true;
                    item.StartInfo.ErrorDialog = false;
                    item.StartInfo.CreateNoWindow = true;
                    item.Kill();
                }
            }
        }

        /// <summary>
        /// 验证进程是否激活
        /// </summary>
        /// <param name="processname">程序名称</param>
        public static bool ProcessIsActive(string processname)
        {
            Process[] myproc = Process.GetProcesses();
            foreach (Process item in myproc)
            {
                if (item.ProcessName.ToLower() + ".exe" == processname.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 运行程序
        /// </summary>
        /// <param name="strPath"></param>
        /// <param name="processname"></param>
        /// <param name="args">传入参数，如AA BB CC，则strbase[0]为AA，[1]为BB，[2]为CC</param>
        public static void RunProcess(string strPath, string processname, string[] args)
        {
            Process[] myproc = Process.GetProcesses();
            bool isRun = false;

            foreach (Process item in myproc)
            {
                if (item.ProcessName.ToLower() + ".exe" == processname.ToLower())
                {
                    isRun = true;
                    break;
                }
            }
            // Nothing starts if a process with the same executable name is already running or the
            // file is missing, and neither case is reported to the caller.
            if (!isRun && System.IO.File.Exists(strPath))
            {
                string args_d = "";
                if (args != null)
                {
                    foreach (string arg in args)
                    {
                        // Each argument is quoted and the arguments are joined with single spaces.
                        // A null args array starts the program with no arguments.
                        args_d += QuoteArg(arg) + " ";
                    }
                    args_d = args_d.Trim();
                }
                Process p = new Process();
                p.StartInfo = new ProcessStartInfo(strPath, args_d);
                p.StartInfo.UseShellExecute = false;
                p.Start();
            }
        }

        /// <summary>
        /// 给参数加上双引号，含空格、双引号或以反斜杠结尾的参数原样传给程序
        /// </summary>
        /// <param name="arg">参数</param>
        public static string QuoteArg(string arg)
        {
            // Backslashes right before a double quote are doubled and the quote is escaped.
            // Trailing backslashes are then doubled so they cannot escape the closing quote. For
            // example, a"b becomes "a\"b", and C:\dir\ becomes "C:\dir\\", matching how Windows
            // programs split their command line.
            return "\"" + Regex.Replace(Regex.Replace(arg, "(\\\\*)\"", "$1$1\\\""), "(\\\\+)$", "$1$1") + "\"";
        }
    }
}
