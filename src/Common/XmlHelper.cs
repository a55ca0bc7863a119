/*
 * Saves an object to an XML file and reads one back with XmlSerializer. SaveToXml does nothing
 * when the path is empty or the object is null, and it overwrites an existing file. LoadFromXml
 * throws when the file is missing. LoadFromXml always uses the type's own root name, so a file
 * saved with a custom xmlRootName only loads through a serializer given that same root.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace ObbeRio.Common
{
    public class XmlHelper
    {

        /// <summary>
        /// 反序列化实现对象的保存
        /// </summary>
        /// <param name="filePath">保存xml文件的路径</param>
        /// <param name="sourceObj">托管对象</param>
        /// <param name="type">对象类型</param>
        /// <param name="xmlRootName">指定xml根节点名称</param>
        public static void SaveToXml(string filePath, object sourceObj, Type type, string xmlRootName)
        {
            if (!string.IsNullOrEmpty(filePath) && sourceObj != null)
            {
                // A null type falls back to the runtime type. For example, an MComponent passed
                // with type null is serialized as MComponent.
                type = type == null ? sourceObj.GetType() : type;
                // The using block disposes the writer, which flushes the XML to disk. A failure to
                // open the path propagates to the caller.
                using (StreamWriter writer = new StreamWriter(filePath))
                {
                    XmlSerializer serializer = string.IsNullOrEmpty(xmlRootName) ? new XmlSerializer(type) : new XmlSerializer(type, new XmlRootAttribute(xmlRootName));
                    serializer.Serialize(writer, sourceObj);
                }
            }
        }

        /// <summary>
        /// 序列化过程
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public static Object LoadFromXml(string filePath, Type type)
        {
            Object obj = null;
            if (File.Exists(filePath))
            {
                using (StreamReader reader = new StreamReader(filePath))
                {
                    XmlSerializer serializer = new XmlSerializer(type);
                    // Malformed XML or a root element that does not match the type makes
                    // Deserialize throw, and nothing here catches it.
                    obj = serializer.Deserialize(reader);
                }
            }else
            {
                // A missing file is an error rather than a null result.
                throw new System.Exception("清单列表不存在，请联系管理员！");
            }
            return obj;
        }

        
    }
}
