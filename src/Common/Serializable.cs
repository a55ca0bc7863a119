/*
 * Defines the shapes that XmlSerializer maps to XML. MComponent is the "Root" element holding a
 * "Components" list of Component entries. Each entry carries flag attributes plus Path and Process
 * child elements. MFile is a plain holder of file details. Every flag and detail is kept as a
 * string, so callers must parse the values themselves.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ObbeRio.Common
{
    /// <summary>
    /// XmlRoot fixes the root name to "Root" unless a serializer is built with its own
    /// XmlRootAttribute, as SaveToXml does when given xmlRootName.
    /// </summary>
    [XmlRoot("Root")]
    public class MComponent
    {
        /// <summary>
        /// 组件列表
        /// </summary>
        [XmlArray("Components")]
        public List<Component> Components { get; set; }

        /// <summary>
        /// 构造函数，初始化List属性
        /// </summary>
        public MComponent()
        {
            // Because the list is created here, an instance read from XML with no Components
            // element still has an empty list, not null.
            this.Components = new List<Component>();
        }

    }
    /// <summary>
    /// 定义xml文件中的节点类型
    /// </summary>
    public class Component
    {
        /// <summary>
        /// 对应节点属性
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// 对应节点属性是否需要注册
        /// </summary>
        [XmlAttribute("needreg")]
        public string NeedReg { get; set; }

        /// <summary>
        /// 对应节点属性是ASM控件
        /// </summary>
        [XmlAttribute("isasm")]
        public string IsAsm { get; set; }

        /// <summary>
        /// 对应节点属性是BAT是否安装
        /// </summary>
        [XmlAttribute("isbat")]
        public string IsBat { get; set; }

        /// <summary>
        /// 对应节点属性是exe程序
        /// </summary>
        [XmlAttribute("isexe")]
        public string IsExe { get; set; }

        /// <summary>
        /// 对应节点属性需要干掉的程序
        /// </summary>
        [XmlAttribute("needkill")]
        public string NeedKill { get; set; }

        /// <summary>
        /// 对应节点的路径
        /// </summary>
        [XmlElement("Path")]
        public string Path { get; set; }

        /// <summary>
        /// 对应节点需要关闭的进程，以逗号分隔
        /// </summary>
        [XmlElement("Process")]
        public string Process { get; set; }

    }

    /// <summary>
    /// Every property is a string, including DataTime and FileSize, so no date format, size unit or
    /// hash format is enforced.
    /// </summary>
    public class MFile
    {
        public string ID { get; set; }
        public string FileName { get; set; }
        public string DataTime { get; set; }
        public string FileSize { get; set; }
        public string MD5 { get; set; }
    }
}
