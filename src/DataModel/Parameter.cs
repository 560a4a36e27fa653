/*
 * A parameter serialized with its values as ParameterValue elements. The name-only constructor
 * leaves SearchPath null, so such parameters compare equal under BaseClass.Equals.
 */
namespace Norlevex.DataModel
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// A job step parameter and its values.
    /// </summary>
    public class Parameter : BaseClass
    {
        public Parameter()
        {
        }

        public Parameter(string name)
        {
            this.DefaultName = name;
        }

        [XmlElement("ParameterValue")]
        public List<ParameterValue> Values { get; } = new List<ParameterValue>();
    }
}
