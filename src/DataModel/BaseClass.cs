namespace Norlevex.DataModel
{
    using System.Xml.Serialization;

    /// <summary>
    /// An object of the content store; two objects are the same when they are of one type and have
    /// the same search path.
    /// </summary>
    public abstract class BaseClass
    {
        protected BaseClass()
        {
        }

        protected BaseClass(string defaultName, string searchPath)
        {
            this.DefaultName = defaultName;
            this.SearchPath = searchPath;
        }

        [XmlAttribute]
        public string DefaultName { get; set; }

        [XmlAttribute]
        public string SearchPath { get; set; }

        public override bool Equals(object obj)
        {
            return obj != null && obj.GetType() == this.GetType() && ((BaseClass)obj).SearchPath == this.SearchPath;
        }

        public override int GetHashCode()
        {
            return this.SearchPath?.GetHashCode() ?? 0;
        }
    }
}
