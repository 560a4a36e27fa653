/*
 * Round-trips the user's connection settings through XmlSerializer. Load reads the file at a path,
 * or starts with empty settings when the file is missing, and remembers that path. Store writes
 * back to that remembered path, so it depends on Load having set it.
 */
namespace Norlevex.Launcher
{
    using System;
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// The user's settings, kept in a file of theirs and read back on the next start.
    /// </summary>
    public class Configuration
    {
        internal static readonly string UserSettingsPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Norlevex", "Launcher.settings.xml");

        /// <summary>
        /// Writes only public read-write properties, so the private path stays out of the file.
        /// </summary>
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Configuration));

        private string path;

        public string ServerUrl { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string Namespace { get; set; }

        /// <summary>Reads the settings file, or starts empty settings where there is none.</summary>
        public static Configuration Load(string path)
        {
            Configuration configuration;
            if (File.Exists(path))
            {
                using (var stream = File.OpenRead(path))
                {
                    configuration = (Configuration)Serializer.Deserialize(stream);
                }
            }
            else
            {
                configuration = new Configuration();
            }

            configuration.path = path;
            return configuration;
        }

        public void Store()
        {
            // Creates the folder on the first store; File.Create then replaces any earlier file.
            Directory.CreateDirectory(Path.GetDirectoryName(this.path));
            using (var stream = File.Create(this.path))
            {
                Serializer.Serialize(stream, this);
            }
        }
    }
}
