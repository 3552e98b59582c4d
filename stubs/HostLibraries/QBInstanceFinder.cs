/*
 * Stand-in for the host program's installed-instance finder, with the members that
 * QBConnectivity.cs calls. An installation is registered under HKLM\Software\Intuit\QuickBooks\<major>.0
 * with the values ExePath, Flavor and ReleaseNumber; the stand-in's register command
 * (stubs/HostServices) writes them. GetInstallation answers with the newest registered version and
 * raises a COM error when none is registered. The match arguments are taken as the tool passes
 * them: any flavor, any version.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace QBInstanceFinder
{
    public enum FLAVORMATCHTYPE
    {
        FLAVORMATCHTYPE_DONTCARE = 0
    }

    public enum VERSIONMATCHTYPE
    {
        VERSIONMATCHTYPE_DONTCARE = 0
    }

    public enum VERSIONTYPE
    {
        VERSIONTYPE_INVALID = 0
    }

    public enum VERSIONSEARCHTYPE
    {
        VERSIONSEARCHTYPE_BROAD = 0
    }

    public interface IInstalledInstanceInfo2
    {
        string exePath { get; }
        int majorVersion { get; }
        int releaseNumber { get; }
        string flavor { get; }
    }

    public interface IInstalledInstanceFinder
    {
    }

    public interface IInstalledInstanceFinder2 : IInstalledInstanceFinder
    {
        IInstalledInstanceInfo2 GetInstallation(string flavor, FLAVORMATCHTYPE flavorMatch, int version,
            VERSIONMATCHTYPE versionMatch, VERSIONTYPE versionType, VERSIONSEARCHTYPE searchType);
    }

    public class InstalledInstanceFinderClass : IInstalledInstanceFinder2
    {
        /// <summary>
        /// The key under which each installed version has a subkey named like "28.0".
        /// </summary>
        public const string INSTALLATIONS_KEY = @"Software\Intuit\QuickBooks";

        /// <summary>
        /// HRESULT of the Windows error "this product is not installed".
        /// </summary>
        private const int E_PRODUCT_NOT_INSTALLED = unchecked((int)0x80070642);

        public IInstalledInstanceInfo2 GetInstallation(string flavor, FLAVORMATCHTYPE flavorMatch, int version,
            VERSIONMATCHTYPE versionMatch, VERSIONTYPE versionType, VERSIONSEARCHTYPE searchType)
        {
            InstanceInfo newest = null;
            RegistryKey installations = Registry.LocalMachine.OpenSubKey(INSTALLATIONS_KEY);

            if (installations != null)
            {
                foreach (string name in installations.GetSubKeyNames())
                {
                    int major;
                    if (name.EndsWith(".0") && int.TryParse(name.Substring(0, name.Length - 2), out major)
                        && (newest == null || major > newest.majorVersion))
                    {
                        RegistryKey key = installations.OpenSubKey(name);
                        if (key.GetValue("ExePath") != null)
                        {
                            newest = new InstanceInfo((string)key.GetValue("ExePath"), major,
                                Convert.ToInt32(key.GetValue("ReleaseNumber", 0)), (string)key.GetValue("Flavor", ""));
                        }
                    }
                }
            }

            if (newest == null)
            {
                throw new COMException("No installation of the host program is registered", E_PRODUCT_NOT_INSTALLED);
            }
            return newest;
        }

        private class InstanceInfo : IInstalledInstanceInfo2
        {
            private readonly string m_ExePath;
            private readonly int m_MajorVersion;
            private readonly int m_ReleaseNumber;
            private readonly string m_Flavor;

            public InstanceInfo(string exePath, int majorVersion, int releaseNumber, string flavor)
            {
                m_ExePath = exePath;
                m_MajorVersion = majorVersion;
                m_ReleaseNumber = releaseNumber;
                m_Flavor = flavor;
            }

            public string exePath { get { return m_ExePath; } }
            public int majorVersion { get { return m_MajorVersion; } }
            public int releaseNumber { get { return m_ReleaseNumber; } }
            public string flavor { get { return m_Flavor; } }
        }
    }
}
