namespace Norlevex.Launcher
{
    using System.Configuration;
    using Norlevex.Communication;

    /// <summary>
    /// What the whole program shares: the server it is connected to, the user's settings and the
    /// update manager.
    /// </summary>
    public static class ApplicationContext
    {
        public static CognosServer ActiveServer { get; set; }

        public static Configuration Configuration { get; set; } = Configuration.Load(Configuration.UserSettingsPath);

        public static UpdateManager UpdateManager { get; set; } = new UpdateManager(ConfigurationManager.AppSettings["UpdateInfoUrl"]);
    }
}
