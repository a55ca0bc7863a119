// Stand-in for PellaNex.Utils, the maker's utility library, which no registry serves:
// only the members that ObbeRio calls.
using System.IO;

namespace PellaNex.Utils.Helper
{
    public static class FileHelper
    {
        /// <summary>
        /// 创建文件夹
        /// </summary>
        public static void CreateDir(string path)
        {
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// 创建文件并写入内容
        /// </summary>
        public static void CreateFile(string path, string content)
        {
            File.WriteAllText(path, content);
        }
    }
}
