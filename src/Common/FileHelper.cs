/*
 * File-system helpers for the updater: recursive directory copy with optional renaming,
 * single-file overwrite, readable sizes and file hashing. HashFile opens the file, hands the
 * stream to HashData for an MD5 or SHA1 digest and returns the digest Base64-encoded. MD5File is
 * HashFile with the algorithm fixed.
 */
using System;
using System.IO;

namespace ObbeRio.Common
{
    public class FileHelper
    {

        /// <summary>
        /// 复制文件夹下的所有文件到指定文件夹
        /// </summary>
        /// <param name="ParentDirPath">指定文件夹</param>
        /// <param name="TargetDirPath">文件夹目录</param>
        /// <returns></returns>

        public static bool CopyAllFile(string ParentDirPath, string TargetDirPath)
        {
            if (!Directory.Exists(TargetDirPath))
            {
                Directory.CreateDirectory(TargetDirPath);
            }
            DirectoryInfo di = new DirectoryInfo(ParentDirPath);
            string[] files = Directory.GetFiles(ParentDirPath);
            for (int i = 0; i < files.Length; i++)
            {
                FileInfo fi = new FileInfo(files[i]);
                File.Copy(files[i], TargetDirPath + "\\" + fi.Name);
            }

            string[] dirs = Directory.GetDirectories(ParentDirPath);
            for (int i = 0; i < dirs.Length; i++)
            {
                di = new DirectoryInfo(dirs[i]);
                CopyAllFile(dirs[i], TargetDirPath + "\\" + di.Name);
            }
            return true;
        }

        /// <summary>
        /// 复制文件夹下的所有文件到指定文件夹，并且替换相关字符
        /// </summary>
        /// <param name="ParentDirPath"></param>
        /// <param name="TargetDirPath"></param>
        /// <returns></returns>
        public static bool CopyAllFile(string ParentDirPath, string TargetDirPath, string ProjectName)
        {
            if (!Directory.Exists(TargetDirPath))
            {
                Directory.CreateDirectory(TargetDirPath);
            }

            DirectoryInfo di = new DirectoryInfo(ParentDirPath);

            string[] files = Directory.GetFiles(ParentDirPath);
            for (int i = 0; i < files.Length; i++)
            {
                FileInfo fi = new FileInfo(files[i]);
                // Only names change: "SourceProject" in a file or subdirectory name is replaced
                // with ProjectName, so SourceProject.csproj becomes Demo.csproj for "Demo". File
                // contents are copied unchanged, and TargetDirPath itself is used as given.
                File.Copy(files[i], TargetDirPath + "\\" + fi.Name.Replace("SourceProject", ProjectName));
            }

            string[] dirs = Directory.GetDirectories(ParentDirPath);
            for (int i = 0; i < dirs.Length; i++)
            {
                di = new DirectoryInfo(dirs[i]);
                // ProjectName is passed down so the renaming applies at every depth.
                CopyAllFile(dirs[i], TargetDirPath + "\\" + di.Name.Replace("SourceProject", ProjectName), ProjectName);
            }

            return true;
        }

        /// <summary>
        /// 复制单个文件
        /// </summary>
        /// <param name="OrgPath">源路径</param>
        /// <param name="TarPath">目标路径</param>
        /// <returns>成功或失败</returns>
        public static bool CopySingleFile(string OrgPath, string TarPath)
        {
            try
            {
                // Overwrites an existing TarPath. Exceptions reach the caller, so the method
                // either returns true or throws.
                File.Copy(OrgPath, TarPath, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// 转换文件大小
        /// KB = 1024
        /// MB = 1024 * 1024
        /// GB = 1024 * 1024 * 1024
        /// </summary>
        /// <param name="Length"></param>
        /// <returns></returns>
        public static string ConvertFileLength(long Length)
        {
            string result = "";
            long size = Length;
            // Negative lengths also land in this branch. Byte counts also get two decimals, so 512
            // gives "512.00 Byte".
            if (size < 1024)
            {
                result = size.ToString("F2") + " Byte";
            }
            else if (size >= 1024 && size < (1024 * 1024))
            {
                // Example: 1536 bytes gives 1536 / 1024 = 1.5, shown as "1.50 K". The d suffix
                // forces floating-point division so the fraction is kept.
                double kbsize = size / 1024d;
                result = kbsize.ToString("F2") + " K";
            }
            else if (size >= (1024 * 1024) && size < (1024 * 1024 * 1024))
            {
                double mbsize = size / 1024d / 1024d;
                result = mbsize.ToString("F2") + " M";
            }
            else if (size >= (1024 * 1024 * 1024))
            {
                // Gigabytes is the largest unit, so 5 TB is shown as "5120.00 G".
                double gbsize = size / 1024d / 1024d / 1024d;
                result = gbsize.ToString("F2") + " G";
            }
            return result;
        }

        /// <summary>
        /// 用 md5 算法获取文件的散列值(Base64 字符串)
        /// </summary>
        /// <param name="fileName">文件的物理全名(含路径)</param>
        public static string MD5File(string fileName)
        {
            return HashFile(fileName, "md5");
        }
        /// <summary>
        /// 获取文件的散列值(Base64 字符串)
        /// </summary>
        /// <param name="fileName">文件的物理全名(含路径)</param>
        /// <param name="algName">算法：sha1、md5</param>
        public static string HashFile(string fileName, string algName)
        {
            // A missing file returns an empty string, which no real Base64 digest equals.
            if (!File.Exists(fileName))
            {
                return string.Empty;
            }
            // Opened read-only. HashData reads the stream to its end before it is closed.
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            byte[] hashBytes = HashData(fs, algName);
            fs.Close();
            return GetBase64String(hashBytes);
        }
        /// <summary>
        /// 计算指定Stream对象的散列值
        /// </summary>
        /// <param name="stream">输入的 Stream 对象</param>
        /// <param name="algName">算法：sha1、md5</param>
        public static byte[] HashData(Stream stream, string algName)
        {
            // The algorithm name is compared case-insensitively, so "SHA1" and "Md5" are accepted.
            // Any other name throws a plain Exception.
            if (algName == null)
            {
                throw new ArgumentNullException("algName 不能为 null");
            }
            System.Security.Cryptography.HashAlgorithm algorithm;
            if (string.Compare(algName, "sha1", true) == 0)
            {
                algorithm = System.Security.Cryptography.SHA1.Create();
            }
            else
            {
                if (string.Compare(algName, "md5", true) != 0)
                {
                    throw new Exception("algName 只能使用 sha1 或 md5");
                }
                algorithm = System.Security.Cryptography.MD5.Create();
            }
            // ComputeHash reads from the stream's current position to its end. The digest is 16
            // bytes for MD5 and 20 for SHA1, which Base64 turns into 24 and 28 characters.
            return algorithm.ComputeHash(stream);
        }
        private static string GetBase64String(byte[] Byte)
        {
            return Convert.ToBase64String(Byte);
        }
    }
}
