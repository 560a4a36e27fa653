/*
 * Measures a 30-day evaluation from a first-start time kept as round-trip text in a file. The
 * first construction that finds no file writes the current UTC time there, and later starts read
 * it back. Instance creates one manager on first use.
 */
namespace Norlevex.License
{
    using System;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// Counts the evaluation period from the first start of the program, which it records.
    /// </summary>
    public class LicenseManager
    {
        /// <summary>
        /// Example: 12.7 days after the first start, the cast truncates to 12, leaving 18 days;
        /// from day 30 on, the result is 0.
        /// </summary>
        private const int EvaluationPeriodInDays = 30;

        private static readonly string FirstStartPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Norlevex", "Launcher.firststart");

        private static LicenseManager instance;

        private readonly DateTime firstStart;

        internal LicenseManager(string firstStartPath)
        {
            if (File.Exists(firstStartPath))
            {
                // RoundtripKind keeps the UTC kind written by "o", so the difference from UtcNow
                // is not shifted by a local offset.
                this.firstStart = DateTime.Parse(File.ReadAllText(firstStartPath), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            else
            {
                this.firstStart = DateTime.UtcNow;
                Directory.CreateDirectory(Path.GetDirectoryName(firstStartPath));
                File.WriteAllText(firstStartPath, this.firstStart.ToString("o", CultureInfo.InvariantCulture));
            }
        }

        public static LicenseManager Instance => instance ?? (instance = new LicenseManager(FirstStartPath));

        /// <summary>Days left of the evaluation period, never below 0.</summary>
        public int RemainingEvaluationInDays =>
            Math.Max(0, EvaluationPeriodInDays - (int)(DateTime.UtcNow - this.firstStart).TotalDays);
    }
}
