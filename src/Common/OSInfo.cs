/*
 * Reports facts about the running Windows system: whether it is 64-bit, where the Windows
 * directory is, and which program-files folder to use. GetOSProgramPath calls Is64Sys, so one WMI
 * query decides between the x86 and native program-files folders. Each method catches any
 * exception, records it through ErroOper.InsertErro and returns its starting value (false or an
 * empty string) instead of throwing.
 */
using System;
using System.Management;

namespace ObbeRio.Common
{
    /// <summary>
    /// 操作系统信息
    /// </summary>
    internal static class OSInfo
    {
        /// <summary>
        /// This is public and not readonly, so any caller can change this shared value at run time.
        /// </summary>
        public static string PellaNexFolder = "\\PellaNex";

        /// <summary>
        /// 判断是否为64位系统
        /// </summary>
        /// <returns></returns>
        public static bool Is64Sys()
        {
            bool result = false;
            try
            {
                string systemType = "";
                ManagementClass computerClass = new ManagementClass("Win32_ComputerSystem");
                ManagementObjectCollection instances = computerClass.GetInstances();
                // Only the last instance's SystemType is kept. If WMI returns no instances,
                // systemType stays empty and the method reports false.
                foreach (ManagementObject item in instances)
                {
                    systemType = item["SystemType"].ToString();
                }
                // Any "64" substring counts. For example, "x64-based PC" gives true and "X86-based
                // PC" gives false.
                if (systemType.Contains("64"))
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // A WMI failure is logged and the system is then treated as 32-bit.
                ErroOper.InsertErro("Is64Sys", ex.Message);
            }
            return result;
        }

        /// <summary>
        /// 获取系统目录
        /// </summary>
        /// <returns></returns>
        public static string GetOSPath()
        {
            string result = "";
            try
            {
                // GetEnvironmentVariable returns null when SystemRoot is unset, so callers can get
                // null rather than the empty string.
                result = Environment.GetEnvironmentVariable("SystemRoot");
            }
            catch (Exception ex)
            {
                ErroOper.InsertErro("GetOSPath", ex.Message);
            }
            return result;
        }

        /// <summary>
        /// 获取程序安装目录
        /// </summary>
        /// <returns></returns>
        public static string GetOSProgramPath()
        {
            string result = "";
            try
            {
                // A 64-bit system gets the 32-bit Program Files (x86) folder. If Is64Sys fails, it
                // returns false and the native ProgramFiles path is used.
                if (Is64Sys())
                {
                    result = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
                }
                else
                {
                    result = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                }
            }
            catch (Exception ex)
            {
                ErroOper.InsertErro("GetOSPath", ex.Message);
            }
            return result;
        }
    }
}
