/*
 * Checks rules that need no server: a ParameterValueViewModel counts as changed while any of its
 * three fields differs from the ParameterValue it wraps, and LicenseManager counts 30 evaluation
 * days from a start time kept in the file at the given path.
 */
namespace Norlevex.Launcher.Tests
{
    using System;
    using System.Globalization;
    using System.IO;
    using Norlevex.DataModel;
    using Norlevex.Launcher.ViewModels;
    using Norlevex.License;
    using Xunit;

    public class RulesTests
    {
        [Fact]
        public void ParameterValueIsChangedUntilAllThreeFieldsEqualTheOriginal()
        {
            var value = new ParameterValueViewModel(new ParameterValue("EU", "Europe", true));
            Assert.False(value.IsChanged);

            value.Inclusive = false;
            Assert.True(value.IsChanged);
            value.Inclusive = true;
            value.DisplayValue = "Europa";
            Assert.True(value.IsChanged);
            value.DisplayValue = "Europe";

            Assert.False(value.IsChanged);
        }

        [Fact]
        public void EvaluationStartsWithThirtyDaysAndRecordsTheFirstStart()
        {
            var path = TestFiles.NewPath();

            // No file exists yet, so the first manager starts at 30 days and writes the file; a
            // second manager reads that start back and still finds 30.
            Assert.Equal(30, new LicenseManager(path).RemainingEvaluationInDays);
            Assert.True(File.Exists(path));
            Assert.Equal(30, new LicenseManager(path).RemainingEvaluationInDays);
        }

        [Fact]
        public void EvaluationDaysCountDownFromTheRecordedStartAndStopAtZero()
        {
            var path = TestFiles.NewPath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // A start 12 days back leaves 30 - 12 = 18 days; the time is written in round-trip "o"
            // form with the invariant culture.
            File.WriteAllText(path, DateTime.UtcNow.AddDays(-12).ToString("o", CultureInfo.InvariantCulture));
            Assert.Equal(18, new LicenseManager(path).RemainingEvaluationInDays);

            // A start 45 days back would give 30 - 45 = -15, and the count must show 0 instead.
            File.WriteAllText(path, DateTime.UtcNow.AddDays(-45).ToString("o", CultureInfo.InvariantCulture));
            Assert.Equal(0, new LicenseManager(path).RemainingEvaluationInDays);
        }
    }
}
