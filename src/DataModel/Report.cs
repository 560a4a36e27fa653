namespace Norlevex.DataModel
{
    /// <summary>
    /// A report and its specification text.
    /// </summary>
    public class Report : BaseClass
    {
        public Report()
        {
        }

        public Report(string name, string searchPath)
            : base(name, searchPath)
        {
        }

        public string Specifications { get; set; }
    }
}
