/*
 * Extracts a zip archive entry by entry with SharpZipLib's forward-only ZipInputStream, writing
 * each file under the target folder. Each path goes through GetEntryPath, which rejects entries
 * that would resolve outside that folder. The second UnZip overload follows the same steps and
 * also reports progress through a BackgroundWorker. unzippath is joined to entry names by plain
 * string concatenation, so it should end with a directory separator.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
using System.ComponentModel;

namespace ObbeRio
{
    /// <summary>
    /// 解压缩类
    /// </summary>
    public class UnZipClass
    {
        /// <summary>
        /// 解压功能(解压压缩文件到指定目录)
        /// </summary>
        /// <param name="zipfilepath">压缩文件路径</param>
        /// <param name="unzippath">解压目录</param>
        public void UnZip(string zipfilepath,string unzippath)
        {
            ZipInputStream s = new ZipInputStream(File.OpenRead(zipfilepath));
            ZipEntry theEntry;
            while ((theEntry = s.GetNextEntry()) != null)
            {
                // GetDirectoryName of a path ending in a separator is that folder itself. Without
                // the trailing separator, it is the parent folder that gets created.
                string directoryName = Path.GetDirectoryName(unzippath);
                string fileName = Path.GetFileName(theEntry.Name);
                Directory.CreateDirectory(directoryName);
                // Names ending in a separator give an empty file name and are skipped as directory
                // entries. Their folders are created when a file inside them is written.
                if (fileName != string.Empty)
                {
                    // Any entry whose compressed size is zero is skipped, so no file is written
                    // for it.
                    if (theEntry.CompressedSize == 0) //文件夹不进行解压
                    {
                        continue;
                    }
                    string entryPath = GetEntryPath(unzippath, theEntry.Name);
                    directoryName = Path.GetDirectoryName(entryPath);
                    Directory.CreateDirectory(directoryName);
                    //解压文件到指定的目录
                    FileStream streamWriter = File.Create(entryPath);
                    int size = 2048;
                    byte[] data = new byte[2048];
                    while (true)
                    {
                        // ZipInputStream returns only the current entry's decompressed data and 0
                        // at its end, which ends this loop.
                        size = s.Read(data, 0, data.Length);
                        if (size > 0)
                        {
                            streamWriter.Write(data, 0, size);
                        }
                        else
                        {
                            break;
                        }
                    }
                    streamWriter.Close();
                }

            }
            s.Close();
        }

        /// <summary>
        /// 解压功能，并通过后台任务报告解压进度（百分比）
        /// </summary>
        /// <param name="zipfilepath">压缩文件路径</param>
        /// <param name="unzippath">解压目录</param>
        /// <param name="bWork">后台任务</param>
        /// <param name="dWorkArgs">后台任务参数</param>
        public void UnZip(string zipfilepath, string unzippath, BackgroundWorker bWork, DoWorkEventArgs dWorkArgs)
        {
            ZipInputStream s = new ZipInputStream(File.OpenRead(zipfilepath));
            ZipEntry theEntry;
            while ((theEntry = s.GetNextEntry()) != null)
            {
                string directoryName = Path.GetDirectoryName(unzippath);
                string fileName = Path.GetFileName(theEntry.Name);
                Directory.CreateDirectory(directoryName);
                if (fileName != string.Empty)
                {
                    if (theEntry.CompressedSize == 0) //文件夹不进行解压
                    {
                        continue;
                    }
                    string entryPath = GetEntryPath(unzippath, theEntry.Name);
                    directoryName = Path.GetDirectoryName(entryPath);
                    Directory.CreateDirectory(directoryName);
                    FileStream streamWriter = File.Create(entryPath);
                    // pTotal is the stream's Length for the current entry, and pValue restarts at
                    // 0 for each entry. The percentage therefore runs from 0 to 100 per file, not
                    // across the whole archive, and a non-positive pTotal reports 100.
                    long pTotal = s.Length;
                    int pValue = 0;
                    int size = 2048;
                    byte[] data = new byte[2048];
                    while (true)
                    {
                        size = s.Read(data, 0, data.Length);
                        pValue += size;
                        // Example: with pTotal 5000, the first 2048-byte read reports 2048 / 5000
                        // * 100 = 40.96, rounded to 41. Progress is reported before the size
                        // check, so the final zero-length read reports again. ReportProgress
                        // throws unless the worker has WorkerReportsProgress set.
                        bWork.ReportProgress(pTotal > 0 ? Convert.ToInt32((double)pValue / pTotal * 100) : 100);
                        if (size <= 0)
                        {
                            break;
                        }
                        streamWriter.Write(data, 0, size);
                    }
                    streamWriter.Close();
                }
            }
            s.Close();
        }

        /// <summary>
        /// 获取压缩项在解压目录中的完整路径，路径必须位于解压目录之内
        /// </summary>
        /// <param name="unzippath">解压目录</param>
        /// <param name="entryName">压缩项名称</param>
        /// <returns>完整路径</returns>
        private static string GetEntryPath(string unzippath, string entryName)
        {
            string basePath = Path.GetFullPath(unzippath);
            string separator = Path.DirectorySeparatorChar.ToString();
            // A base without a trailing separator is cut back to its parent folder, matching how
            // unzippath + entryName concatenates. For example, C:\out with entry a.txt gives
            // C:\outa.txt, which lies under C:\.
            if (!basePath.EndsWith(separator))
            {
                basePath = Path.GetDirectoryName(basePath) + separator;
            }
            // GetFullPath resolves .. segments and forward slashes. An entry like ../x.txt under
            // C:\out\ becomes C:\x.txt and fails the check below.
            string fullPath = Path.GetFullPath(unzippath + entryName);
            // The trailing separator on basePath stops a sibling folder such as C:\out2\ from
            // passing as inside C:\out\. The comparison ignores case.
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("压缩项路径超出解压目录：" + entryName);
            }
            return fullPath;
        }
    }
}
