/*
 * Reports and stores the application's license through CryptoLicensing. Each public method builds
 * its own CryptoLicense, sets the same validation key and storage mode, loads or assigns a code,
 * and disposes it in finally. When no stored license can be loaded, the status, licensee and
 * days-left queries first store a built-in evaluation code. A non-evaluation license counts as
 * expired once it was generated more than 365 days before this assembly's link time, which
 * RetrieveLinkerTimestamp reads from the executable's PE header. Exceptions are swallowed and
 * turned into expired, empty, zero or invalid results.
 */
using System;
using System.Linq;
using LogicNP.CryptoLicensing;
using System.IO;
using System.Reflection;

namespace EmailParserBackend.Static
{
    public static class License
    {
        /// <summary>
        /// Result of GetLicenseStatus; expired is also returned for a license whose status is not
        /// Valid and for any exception.
        /// </summary>
        public enum LicenseStatus { evaluation, expired, registered };
        /// <summary>
        /// Result of ValidateLicense; only valid causes the code to be saved.
        /// </summary>
        public enum LicenseCodeValidationResult { valid, invalid, valid_but_expired };

        /// <summary>
        /// Every CryptoLicense in this class gets this key before loading or validating, so all
        /// methods read and write the same stored license.
        /// </summary>
        const string validation_key = "YOUR_VALIDATION_KEY";
        /// <summary>
        /// Code stored by SetEvaluationLicense when no license can be loaded.
        /// </summary>
        const string evaluation_license_code = "YOUR_EVALUATION_LICENSE_CODE";

        public static LicenseStatus GetLicenseStatus()
        {
            CryptoLicense lic = new CryptoLicense();

            try
            {
                lic.ValidationKey = validation_key;
                lic.StorageMode = (LicenseStorageMode)2;

                if (!lic.Load())     //read license from file - license file was not found
                {
                    // The evaluation code is saved for later calls, but this call reports
                    // evaluation without loading it again.
                    SetEvaluationLicense();
                    return LicenseStatus.evaluation;
                }
                else
                {
                    if (lic.Status == LogicNP.CryptoLicensing.LicenseStatus.Valid)  //license code format is correct
                    {
                        Assembly assem = Assembly.GetExecutingAssembly();
                        TimeSpan license_term = new TimeSpan(365, 0, 0, 0);
                        DateTime build_date = RetrieveLinkerTimestamp(assem);

                        DateTime lic_date = lic.DateGenerated;

                        if (lic.IsEvaluationLicense())
                        {
                            // Evaluation licenses ignore the build date and count as expired once
                            // the library reports no remaining usage days.
                            if (lic.RemainingUsageDays > 0)
                                return LicenseStatus.evaluation;
                            return LicenseStatus.expired;
                        }
                        else
                        {
                            // Registered licenses cover builds linked within 365 days of
                            // generation: a license generated 400 days before the link time is
                            // expired, one generated 200 days before is registered.
                            if ((lic.DateGenerated + license_term) < build_date)
                                return LicenseStatus.expired;
                            return LicenseStatus.registered;
                        }
                    }
                    else
                        return LicenseStatus.expired;
                }
            }
            catch {
                // Any exception, including one thrown while reading the linker timestamp, reports
                // expired.
                return LicenseStatus.expired;
            }
            finally
            {
                lic.Dispose();
            }
        }

        /// <summary>
        /// Returns the license's UserData, or an empty string when no license is stored (after
        /// saving the evaluation code) or on any error.
        /// </summary>
        public static string GetLicensedTo()
        {
            CryptoLicense lic = new CryptoLicense();

            try
            {
                lic.ValidationKey = validation_key;
                lic.StorageMode = (LicenseStorageMode)2;

                if(!lic.Load())     //read license from file - license file was not found
                {
                    SetEvaluationLicense();
                    return "";
                }

                return lic.UserData;
            }
            catch {
                return "";
            }
            finally
            {
                lic.Dispose();
            }
        }

        /// <summary>
        /// Returns the remaining usage days; when no license is stored, the evaluation code is
        /// saved and loaded again so its days are reported, and any error gives 0.
        /// </summary>
        public static int GetDaysLeft()
        {
            CryptoLicense lic = new CryptoLicense();

            try
            {
                lic.ValidationKey = validation_key;
                lic.StorageMode = (LicenseStorageMode)2;

                if (!lic.Load())     //read license from file - license file was not found
                {
                    SetEvaluationLicense();
                    lic.Load();
                }

                return lic.RemainingUsageDays;
            }
            catch {
                return 0;
            }
            finally
            {
                lic.Dispose();
            }
        }

        /// <summary>
        /// Checks a supplied code without loading the stored license and saves it only when it is
        /// valid and recent enough; both out dates are DateTime.MinValue unless the code's status
        /// is Valid.
        /// </summary>
        public static LicenseCodeValidationResult ValidateLicense(string licensekey, out DateTime license_date, out DateTime build_date)
        {
            CryptoLicense lic = new CryptoLicense();

            try
            {
                lic.ValidationKey = validation_key;
                lic.StorageMode = (LicenseStorageMode)2;
                lic.LicenseCode = licensekey;

                if (lic.Status == LogicNP.CryptoLicensing.LicenseStatus.Valid)
                {
                    Assembly assem = Assembly.GetExecutingAssembly();
                    TimeSpan license_term = new TimeSpan(365, 0, 0, 0);
                    build_date = RetrieveLinkerTimestamp(assem);
                    license_date = lic.DateGenerated;

                    // A gap of exactly 365 days fails this strict test and gives
                    // valid_but_expired, which is not saved, so any stored license stays in place.
                    if ((lic.DateGenerated + license_term) > build_date)
                    {
                        bool res = lic.Save();
                        lic.Dispose();
                        return LicenseCodeValidationResult.valid;
                    }
                    else
                    {
                        return LicenseCodeValidationResult.valid_but_expired;
                    }
                }
                else
                {
                    build_date = DateTime.MinValue;
                    license_date = DateTime.MinValue;
                    return LicenseCodeValidationResult.invalid;
                }
            }
            catch {
                build_date = DateTime.MinValue;
                license_date = DateTime.MinValue;
                return LicenseCodeValidationResult.invalid;
            }
            finally
            {
                lic.Dispose();
            }
        }

        /// <summary>
        /// Reads the link time stamped into this assembly's file and converts it to local time.
        /// </summary>
        private static DateTime RetrieveLinkerTimestamp(Assembly assembly)
        {
            TimeZoneInfo localZone = null;

            string file_path = assembly.Location;
            const int peHeaderOffset = 60;
            const int linkerTimestampOffset = 8;
            // Only the first 2048 bytes are read, so the stamp must fall inside this buffer;
            // otherwise BitConverter throws and the caller's catch decides the result.
            byte[] b = new byte[2048];

            using (FileStream s = new FileStream(file_path, FileMode.Open, FileAccess.Read))
            {
                int offs = s.Read(b, 0, 2048);
            }

            // In the PE format the DOS header holds the PE header's file offset at byte 60, and
            // the TimeDateStamp, seconds since 1970 UTC, lies 8 bytes past that offset.
            int id = BitConverter.ToInt32(b, peHeaderOffset);
            int secondsSince1970 = BitConverter.ToInt32(b, id + linkerTimestampOffset);
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            dt = dt.AddSeconds(secondsSince1970);
            // localZone is null here, so the result is always in the machine's local zone.
            dt = TimeZoneInfo.ConvertTimeFromUtc(dt, localZone == null ? TimeZoneInfo.Local : localZone);

            return dt;
        }

        /// <summary>
        /// Stores the built-in evaluation code; failures are ignored, so callers cannot tell
        /// whether it was saved.
        /// </summary>
        private static void SetEvaluationLicense()
        {
            CryptoLicense lic = new CryptoLicense();

            try
            {
                lic.ValidationKey = validation_key;
                lic.StorageMode = (LicenseStorageMode)2;
                lic.LicenseCode = evaluation_license_code;
                bool res = lic.Save();
            }
            catch { }
            finally
            {
                lic.Dispose();
            }
        }
    }
}
