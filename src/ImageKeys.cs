namespace Norlevex.Launcher
{
    /// <summary>
    /// Keys of the tree icons in the application's resources.
    /// </summary>
    public static class ImageKeys
    {
        public const string DefaultIcon = "DefaultIcon";
        public const string FolderIcon = "FolderIcon";
        public const string PackageIcon = "PackageIcon";
        public const string ReportIcon = "ReportIcon";
        public const string JobIcon = "JobIcon";
        public const string ParameterIcon = "ParameterIcon";
    }
}
