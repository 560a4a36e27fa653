// Stand-in for LogicNP CryptoLicensing (commercial, not to be had): a licence that never validates.
// No code is accepted, every licence counts as an evaluation one and holds no licensee, and the
// evaluation dialog answers false.
namespace LogicNP.CryptoLicensing
{
    using System;

    public enum LicenseStorageMode
    {
        ToFile
    }

    public class CryptoLicense : IDisposable
    {
        public string LicenseServiceURL { get; set; }

        public string ValidationKey { get; set; }

        public LicenseStorageMode StorageMode { get; set; }

        public string LicenseCode { get; set; }

        public string UserData => null;

        /// <summary>No stored licence validates.</summary>
        public bool Load() => false;

        public void Save()
        {
        }

        public bool IsEvaluationLicense() => true;

        public bool ShowEvaluationInfoDialog(string productName, string purchaseUrl) => false;

        public void Dispose()
        {
        }
    }
}
