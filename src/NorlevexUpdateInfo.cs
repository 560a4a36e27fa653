namespace Norlevex.Launcher
{
    using System;

    /// <summary>
    /// The newest version offered and where its installer is.
    /// </summary>
    public class NorlevexUpdateInfo
    {
        public Version Version { get; set; }

        public string InstallerUrl { get; set; }
    }
}
