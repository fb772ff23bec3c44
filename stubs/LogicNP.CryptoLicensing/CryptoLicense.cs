// Stand-in for the LogicNP.CryptoLicensing licence library (not served by any registry).
// It saves the licence code it is given to a file in the user's application-data folder and loads it back,
// but it validates no code: Status is never Valid and RemainingUsageDays is 0, so the program's licence
// check stays in force.
using System;
using System.IO;

namespace LogicNP.CryptoLicensing
{
    public enum LicenseStorageMode { None = 0, ToRegistry = 1, ToFile = 2 }

    public enum LicenseStatus { NotValidated = 0, Valid = 1, InValid = 2 }

    public class CryptoLicense : IDisposable
    {
        public string ValidationKey { get; set; }
        public LicenseStorageMode StorageMode { get; set; }
        public string LicenseCode { get; set; }

        // No code is ever validated here.
        public LicenseStatus Status => string.IsNullOrEmpty(LicenseCode) ? LicenseStatus.NotValidated : LicenseStatus.InValid;
        public DateTime DateGenerated => DateTime.MinValue;
        public int RemainingUsageDays => 0;
        public string UserData => "";

        public bool IsEvaluationLicense() => false;

        string StorePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "CryptoLicensing", "license.lic");

        public bool Load()
        {
            if (!File.Exists(StorePath)) return false;
            LicenseCode = File.ReadAllText(StorePath);
            return true;
        }

        public bool Save()
        {
            if (LicenseCode == null) return false;
            Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
            File.WriteAllText(StorePath, LicenseCode);
            return true;
        }

        public void Dispose() { }
    }
}
