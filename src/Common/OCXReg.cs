/*
 * Registers and unregisters COM components by starting external tools: regsvr32 for native OCX/DLL
 * files and the .NET 4 RegAsm for managed assemblies. Each call builds a hidden, silent command
 * line with the file path in double quotes. If a tool fails to start, the error is logged through
 * ErroOper and rethrown. The register calls return as soon as the tool starts; the unregister
 * calls wait for it to exit.
 */
using System;
using System.Security.AccessControl;
using System.Security;
using System.Diagnostics;

namespace ObbeRio.Common
{
    /// <summary>
    /// 控件注册控制类
    /// </summary>
    public class OCXReg
    {
        /// <summary>
        /// ACtiveX注册
        /// </summary>
        ///<param name="FilePath">文件路径(仅限.OCX、.DLL文件)</param>
        public static void Register(string FilePath)
        {
            try
            {
                //调用regsvr32.exe程序 
                Process p = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = "Regsvr32.exe";
                // /s suppresses regsvr32's message boxes. Its result is not read here, so only a
                // failure to start the process raises an exception.
                startInfo.Arguments = "/s " + string.Format("\"{0}\"", FilePath);//sdk.dll参数并带双引号
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                startInfo.Verb = "runas";
                p.StartInfo = startInfo;
                // Returns without waiting, so registration may still be running when the caller
                // continues.
                p.Start();
            }
            catch (Exception ex)
            {
                ErroOper.InsertErro("Register", ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// ACtiveX取消注册
        /// </summary>
        ///<param name="FilePath">文件路径(仅限.OCX、.DLL文件)</param>
        public static void UNRegister(string FilePath)
        {
            try
            {
                //调用regsvr32.exe程序 
                Process p = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = "Regsvr32.exe";
                // /u switches regsvr32 to unregistering.
                startInfo.Arguments = "/u /s " + string.Format("\"{0}\"", FilePath);//sdk.dll参数并带双引号
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                startInfo.Verb = "runas";
                p.StartInfo = startInfo;
                p.Start();
                // Blocks until regsvr32 ends, so unregistration is finished before the caller
                // replaces the file.
                p.WaitForExit();
            }
            catch (Exception ex)
            {
                ErroOper.InsertErro("Register", ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 由.NET代码注册
        /// </summary>
        /// <param name="FilePath">ocx或dll文件路径</param>
        public static void NetRegister(string FilePath)
        {
            try
            {
                Process p = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo();
                // The path is built from OSInfo.GetOSPath() plus the fixed v4.0.30319 Framework
                // folder. If RegAsm is not there, Start throws and the error is logged and
                // rethrown.
                startInfo.FileName = OSInfo.GetOSPath() + @"\Microsoft.NET\Framework\v4.0.30319\RegAsm.exe";
                // /codebase records the assembly's file location in the registry, so the assembly
                // can be loaded from its own folder rather than the global assembly cache.
                startInfo.Arguments = "/codebase /s " + string.Format("\"{0}\"", FilePath);//sdk.dll参数并带双引号
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                startInfo.Verb = "runas";
                p.StartInfo = startInfo;
                p.Start();
            }
            catch (Exception ex)
            {
                ErroOper.InsertErro("C#Register", ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 由.NET代码取消注册
        /// </summary>
        /// <param name="FilePath">ocx或dll文件路径</param>
        public static void NetUNRegister(string FilePath)
        {
            try
            {
                Process p = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = OSInfo.GetOSPath() + @"\Microsoft.NET\Framework\v4.0.30319\RegAsm.exe";
                // /u removes the registrations RegAsm made for the assembly; /s suppresses
                // RegAsm's output.
                startInfo.Arguments = "/u /s " + string.Format("\"{0}\"", FilePath);//sdk.dll参数并带双引号
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                startInfo.Verb = "runas";
                p.StartInfo = startInfo;
                p.Start();
                p.WaitForExit();
            }
            catch (Exception ex)
            {
                ErroOper.InsertErro("C#Register", ex.Message);
                throw ex;
            }
        }
    }
}
