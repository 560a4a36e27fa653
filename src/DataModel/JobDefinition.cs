/*
 * A job and its steps for XML transfer: each step is a JobStepDefinition element directly inside
 * the job's element, and XmlSerializer uses the parameterless constructor.
 */
namespace Norlevex.DataModel
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// A job and the steps it runs.
    /// </summary>
    public class JobDefinition : BaseClass
    {
        public JobDefinition()
        {
        }

        public JobDefinition(string name, string searchPath)
            : base(name, searchPath)
        {
        }

        [XmlElement("JobStepDefinition")]
        public List<JobStepDefinition> Steps { get; } = new List<JobStepDefinition>();
    }
}
