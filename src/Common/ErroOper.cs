/*
 * Appends one tab-separated line to Erro.txt in the startup folder: class name, message and local
 * timestamp. If the file does not exist yet, a header row is written first, and the file is opened
 * and closed on every call.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ObbeRio.Common
{
    public class ErroOper
    {
        private static string LogFilePath = Application.StartupPath + "\\Erro.txt";

        public static void InsertErro(string ClassName, string ErroInfo)
        {
            FileInfo LogFile = new FileInfo(LogFilePath);
            StreamWriter sw = null;
            if (!File.Exists(LogFilePath))
            {
                sw = LogFile.CreateText();
                sw.WriteLine("类名" + "\t" + " 描述" + "\t" + " 操作时间");
            }
            else
            {
                sw = LogFile.AppendText();
            }

            sw.WriteLine(string.Format("{0}\t{1}\t{2}", ClassName, ErroInfo, DateTime.Now));

            sw.Close();
        }

    }
}
