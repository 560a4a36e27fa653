namespace Norlevex.DataModel
{
    using System.Xml.Serialization;

    /// <summary>
    /// One parameter value: the value used, the text shown, and whether a range includes it. Two
    /// values are equal when all three are.
    /// </summary>
    public class ParameterValue
    {
        public ParameterValue()
        {
        }

        public ParameterValue(string use, string display, bool inclusive)
        {
            this.Use = use;
            this.Display = display;
            this.Inclusive = inclusive;
        }

        [XmlAttribute]
        public string Use { get; set; }

        [XmlAttribute]
        public string Display { get; set; }

        [XmlAttribute]
        public bool Inclusive { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as ParameterValue;
            return other != null && other.Use == this.Use && other.Display == this.Display && other.Inclusive == this.Inclusive;
        }

        public override int GetHashCode()
        {
            return (this.Use?.GetHashCode() ?? 0) ^ (this.Display?.GetHashCode() ?? 0) ^ this.Inclusive.GetHashCode();
        }
    }
}
