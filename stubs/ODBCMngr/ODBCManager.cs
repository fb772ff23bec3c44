/*
 * Stand-in for the ODBCMngr helper library, which no registry serves; only the members that the
 * ODBC action's panel calls. It lists the ODBC data sources (DSNs) configured on this machine for
 * the current user and for all users, read from the registry keys where the ODBC administrator
 * lists them.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System.Linq;

namespace ODBCMngr
{
    public class ODBCDSN
    {
        private readonly string name;

        public ODBCDSN(string name)
        {
            this.name = name;
        }

        public string GetDSNName() => name;
    }

    public static class ODBCManager
    {
        private const string ODBC_DATA_SOURCES_KEY = @"Software\ODBC\ODBC.INI\ODBC Data Sources";

        public static List<ODBCDSN> GetUserDSNList() => GetDSNList(Registry.CurrentUser);

        public static List<ODBCDSN> GetSystemDSNList() => GetDSNList(Registry.LocalMachine);

        private static List<ODBCDSN> GetDSNList(RegistryKey root)
        {
            using (RegistryKey key = root.OpenSubKey(ODBC_DATA_SOURCES_KEY))
            {
                return key == null ? new List<ODBCDSN>() : key.GetValueNames().Select(n => new ODBCDSN(n)).ToList();
            }
        }
    }
}
