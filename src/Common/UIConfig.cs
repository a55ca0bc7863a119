/*
 * Holds the version, server address and API URL read from the config file. The static constructor
 * loads them the first time UIConfig is used. It first creates the update directory and a default
 * config file if either is missing.
 */
using PellaNex.Utils.Helper;

namespace ObbeRio.Common
{
    class UIConfig : BaseConfig
    {
        /// <summary>
        /// 系统版本
        /// </summary>
        public static string SYS_Version;
        /// <summary>
        /// 系统配置服务器地址
        /// </summary>
        public static string SYS_ServerUrl;
        public static string SYS_ServerApiUrl;
        static UIConfig()
        {
            LoadConfig();
        }

        public static void LoadConfig()
        {
            CheckConfig();
            SYS_Version = GetConfigValue("Ver");
            SYS_ServerUrl = GetConfigValue("ServerIP");
            // The API path is appended directly, so ServerIP must end with a separator, as it does
            // in the default content.
            SYS_ServerApiUrl = SYS_ServerUrl + @"Sys\ClientManange\UpdateApi.ashx";
        }

        public static void CheckConfig()
        {
            if (!System.IO.Directory.Exists(System.Windows.Forms.Application.StartupPath + SYS_XmlDir))
            {
                PellaNex.Utils.Helper.FileHelper.CreateDir(System.Windows.Forms.Application.StartupPath + SYS_XmlDir);
            }

            if (!System.IO.File.Exists(System.Windows.Forms.Application.StartupPath + SYS_XmlFile_Config))
            {
                PellaNex.Utils.Helper.FileHelper.CreateFile(System.Windows.Forms.Application.StartupPath + SYS_XmlFile_Config, SYS_XmlContent);
            }
        }
    }
}
