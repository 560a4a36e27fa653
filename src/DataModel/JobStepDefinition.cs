namespace Norlevex.DataModel
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// One step of a job, with the parameters it passes to its target.
    /// </summary>
    public class JobStepDefinition : BaseClass
    {
        public JobStepDefinition()
        {
        }

        public JobStepDefinition(string name, string searchPath)
            : base(name, searchPath)
        {
        }

        [XmlAttribute]
        public string JobStepPath { get; set; }

        [XmlElement("Parameter")]
        public List<Parameter> Parameters { get; } = new List<Parameter>();
    }
}
