/*
 * Reads and writes the updater's XML settings: a fixed config path under the application's startup
 * folder, a default document used to create that file, and a table of executables that must be
 * closed before files are overwritten. The read helpers load the document from disk on every call,
 * so nothing is cached and each lookup sees the current file. The write helpers go through XmlDoc,
 * change node text by XPath and save back to the same path. UIConfig inherits these helpers and
 * holds the values read at startup.
 */
using PellaNex.Utils.Helper;
using System;
using System.Collections.Generic;
using System.Xml;

namespace ObbeRio.Common
{
    public class BaseConfig
    {
        /// <summary>
        /// Relative to Application.StartupPath. The leading slash matters because the path is
        /// appended straight to the startup folder with no separator added.
        /// </summary>
        public static string SYS_XmlFile_Config = "/Update/Config.xml";
        public static string SYS_XmlDir = "/Update/UpdateDirs";
        /// <summary>
        /// Written verbatim as the config file when none exists. Its Ver and ServerIP elements are
        /// the ones UIConfig reads.
        /// </summary>
        public static string SYS_XmlContent = "<?xml version=\"1.0\" encoding=\"utf-8\"?><VerInfo><Ver>Ver1.0.0</Ver><ServerIP>http://localhost:8007/</ServerIP></VerInfo>";

        /// <summary>
        /// 需要关闭的进程名称，当替换程序rar文件时是无法覆盖的，需要将这些进程杀死
        /// </summary>
        public static Dictionary<string, string> needKillProcess = new Dictionary<string, string>();

        /// <summary>
        /// Runs once before the class is first used and fills needKillProcess. Keys are upper-case
        /// executable names including the extension, because UpdateComponent looks them up with
        /// ToUpper().Trim(). Each value is a prompt and a caption separated by '|', and they are
        /// split in that order into MessageBox text and title. A duplicate key here would throw
        /// during type initialization.
        /// </summary>
        static BaseConfig()
        {
            needKillProcess.Add("WINWORD.EXE", "请关闭正在打开的OFFICE文档！|关闭微软办公软件");
            needKillProcess.Add("EXCEL.EXE", "请关闭正在打开的OFFICE文档！|关闭微软办公软件");
            needKillProcess.Add("WPS.EXE", "请关闭正在打开的WPS文档！|关闭WPS办公软件");
            needKillProcess.Add("ET.EXE", "请关闭正在打开的WPS文档！|关闭WPS办公软件");
            needKillProcess.Add("YOZO_CALC.EXE", "请关闭正在打开的永中文档！|关闭永中办公软件");
            needKillProcess.Add("YOZO_WRITER.EXE", "请关闭正在打开的永中文档！|关闭永中办公软件");
        }

        /// <summary>
        /// 通过节点Name获取节点的值
        /// </summary>
        /// <param name="Target">节点的Name</param>
        /// <returns>string</returns>
        internal static string GetConfigValue(string Target)
        {
            // Reads the first element with the given tag anywhere in the default config file, for
            // example "Ver" or "ServerIP".
            return GetConfigValue(Target, System.Windows.Forms.Application.StartupPath + SYS_XmlFile_Config);
        }
        /// <summary>
        /// 获取节点属性
        /// </summary>
        /// <param name="strXmlPath"></param>
        /// <param name="strKey"></param>
        /// <returns></returns>
        internal static string GetConfigAttr(string strXmlPath, string strKey)
        {
            // Here strXmlPath is an XPath node path inside the default config file, not a file
            // path.
            return GetConfigAttr(strXmlPath, strKey, System.Windows.Forms.Application.StartupPath + SYS_XmlFile_Config);

        }
        /// <summary>
        /// 通过节点的Name和config文件路径获取节点的值
        /// </summary>
        /// <param name="Target">节点的Name</param>
        /// <param name="XmlPath">Config文件路径</param>
        /// <returns>string</returns>
        internal static string GetConfigValue(string Target, string XmlPath)
        {
            XmlDocument myXmlDoc = new XmlDocument();
            // A missing file or malformed XML propagates as an exception.
            myXmlDoc.Load(XmlPath);
            XmlElement root = myXmlDoc.DocumentElement;
            // GetElementsByTagName searches all descendants by name, so if the tag appears more
            // than once the first match in document order wins.
            XmlNodeList elem = root.GetElementsByTagName(Target);
            // InnerXml returns any markup inside the element as text. A tag with no match leaves
            // elem[0] null, and this line throws.
            return elem[0].InnerXml;
        }
        /// <summary>
        /// 获取节点值
        /// </summary>
        /// <param name="strKey">节点对象名称</param>
        /// <param name="strXmlPath">相对于项目启动路径的xml文件路径</param>
        /// <returns>返回节点的值</returns>
        internal static string GetValue(string strKey, string strXmlPath)
        {
            // strXmlPath is appended directly to the startup folder, so it should begin with a
            // separator, as SYS_XmlFile_Config does.
            string startFileUrl = System.Windows.Forms.Application.StartupPath + strXmlPath;
            return GetConfigValue(strKey, startFileUrl);
        }
        /// <summary>
        /// 通过节点路径和config文件路径获取节点的属性值
        /// </summary>
        /// <param name="strNodeAttribPath">节点路径</param>
        /// <param name="strKey">属性名称</param>
        /// <param name="XmlPath">Config文件路径</param>
        /// <returns>string</returns>
        internal static string GetConfigAttr(string strNodeAttribPath, string strKey, string XmlPath)
        {
            XmlDocument myXmlDoc = new XmlDocument();
            myXmlDoc.Load(XmlPath);
            XmlElement NodeElement = myXmlDoc.SelectSingleNode(strNodeAttribPath) as XmlElement;
            if (NodeElement != null)
            {
                return NodeElement.Attributes[strKey].Value;//通过Attributes属性获取属性值
            }
            // An unmatched path returns an empty string, which callers cannot tell apart from an
            // attribute whose value is empty.
            return "";
        }
        #region 修改节点 --------------------------------------
        /// <summary>
        /// 修改xml文件的节点
        /// </summary>
        /// <param name="fileFullName">文件全名</param>
        /// <param name="nodeXpath">节点路径</param>
        /// <param name="nodeName">节点名称</param>
        /// <param name="nodeText">节点文本</param>
        public static void UpdateNode(string fileFullName, string nodeXpath, string nodeName, string nodeText)
        {
            try
            {
                // XmlDoc loads from the path when the file exists; otherwise it parses
                // fileFullName as XML text. A wrong path therefore surfaces as an XML parse error,
                // not a file-not-found error.
                XmlDocument xmlDoc = XmlDoc(fileFullName);
                XmlNode xmlNode = xmlDoc.SelectSingleNode(nodeXpath);
                // With no matching node, xmlNode is null and this line throws before Save, so the
                // file is left unchanged.
                xmlNode.InnerText = nodeText;
                xmlDoc.Save(fileFullName);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 修改xml文件的节点
        /// </summary>
        /// <param name="fileFullName">文件全名</param>
        /// <param name="nodeXpath">节点路径</param>
        /// <param name="nodeText">节点文本</param>
        public static void UpdateNode(string fileFullName, string nodeXpath, string nodeText)
        {
            try
            {
                XmlDocument xmlDoc = XmlDoc(fileFullName);
                XmlNode xmlNode = xmlDoc.SelectSingleNode(nodeXpath);
                xmlNode.InnerText = nodeText;
                xmlDoc.Save(fileFullName);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 修改xml文件多个节点
        /// </summary>
        /// <param name="fileFullName">文件全名</param>
        /// <param name="parentNodeXpath">如：/Node1</param>
        /// <param name="parm"></param>
        public static void UpdateNode(string fileFullName, string parentNodeXpath, params NodeParameter[] parm)
        {
            try
            {
                XmlDocument xmlDoc = XmlDoc(fileFullName);
                // With an empty parm array, the document is still loaded and saved back unchanged.
                foreach (NodeParameter item in parm)
                {
                    // Each child is found by appending its name to the parent path: "/Node1" plus
                    // Name "Ver" gives "/Node1/Ver". All changes are made in memory and written by
                    // one Save, so a missing child aborts the whole batch and nothing is saved.
                    XmlNode xmlNode = xmlDoc.SelectSingleNode(parentNodeXpath + "/" + item.Name);
                    xmlNode.InnerText = item.InnerText;
                }
                xmlDoc.Save(fileFullName);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 节点参数
        /// </summary>
        public sealed class NodeParameter
        {
            /// <summary>
            /// A child element name relative to the parent XPath passed to UpdateNode, not a full
            /// path.
            /// </summary>
            public string Name { get; set; }
            public string InnerText { get; set; }

            public NodeParameter(string name, string innerText)
            {
                this.Name = name;
                this.InnerText = innerText;
            }
        }
        #endregion
        /// <summary>
        /// xml文件转为XmlDocument类
        /// </summary>
        /// <param name="strXml"></param>
        /// <returns></returns>
        public static XmlDocument XmlDoc(string strXml)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // A string naming an existing file is loaded from disk; anything else is parsed as
                // XML markup.
                if (System.IO.File.Exists(strXml))
                {
                    doc.Load(strXml);
                }
                else
                {
                    doc.LoadXml(strXml);
                }
                return doc;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 保存一个XmlDocument到一个xml文件
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        public static bool XmlSave(string strFilePath, XmlDocument xmlDoc)
        {
            try
            {
                // Any save failure is reported as false rather than as an exception, unlike the
                // UpdateNode methods.
                xmlDoc.Save(strFilePath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
