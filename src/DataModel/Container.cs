namespace Norlevex.DataModel
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// An object that holds others; its children are listed under its content search path.
    /// </summary>
    public abstract class Container : BaseClass
    {
        [XmlAttribute]
        public string ContentSearchPath { get; set; }

        [XmlElement(typeof(Folder))]
        [XmlElement(typeof(Package))]
        [XmlElement(typeof(Report))]
        [XmlElement(typeof(JobDefinition))]
        public List<BaseClass> Children { get; } = new List<BaseClass>();
    }
}
