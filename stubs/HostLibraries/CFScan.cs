/*
 * Stand-in for the host program's company file scanning library, with the members that
 * QBConnectivity.cs calls, doing the work on this machine's files:
 * - CFFinder keeps the ND file beside a company file (the company file's name plus ".ND"), whose
 *   ServerName line names the machine that hosts the file, and gives read and write permission.
 * - ShareAndSetFolderPermissions keeps network shares where Windows keeps them, in the registry
 *   under the LanmanServer shares key (one value per share: share name to folder).
 * Permissions are granted to everyone with chmod, since the host program's service account does
 * not exist here.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Intuit.SBM.DataHelper.CFScan
{
    public class CFFinder
    {
        public enum cfReturnCodes
        {
            Success,
            NdAlreadyExists,
            NdFileHasProblem,
            Failure
        }

        private const string ND_EXTENSION = ".ND";
        private const string SERVER_NAME = "ServerName=";

        /// <summary>
        /// Writes the ND file of companyFile when it is missing (Success). One that names this
        /// machine is left as it is (NdAlreadyExists); one that names another server is reported
        /// as NdFileHasProblem, and rewritten first when rewriteWrongNdFile is set. A company file
        /// that does not exist, or an ND file that cannot be read or written, gives Failure.
        /// </summary>
        public cfReturnCodes CreateNdFile(string companyFile, bool rewriteWrongNdFile)
        {
            try
            {
                if (!File.Exists(companyFile))
                {
                    return cfReturnCodes.Failure;
                }

                string ndFile = companyFile + ND_EXTENSION;
                string hostName = Dns.GetHostName();
                cfReturnCodes retCode = cfReturnCodes.Success;

                if (File.Exists(ndFile))
                {
                    retCode = cfReturnCodes.NdFileHasProblem;
                    foreach (string line in File.ReadAllLines(ndFile))
                    {
                        if (line.Equals(SERVER_NAME + hostName, StringComparison.OrdinalIgnoreCase))
                        {
                            return cfReturnCodes.NdAlreadyExists;
                        }
                    }
                    if (!rewriteWrongNdFile)
                    {
                        return retCode;
                    }
                }

                File.WriteAllText(ndFile, SERVER_NAME + hostName + "\n");
                return retCode;
            }
            catch (Exception)
            {
                return cfReturnCodes.Failure;
            }
        }

        /// <summary>
        /// The same check as CreateNdFile; the return code notifies the caller of a wrong ND file.
        /// </summary>
        public cfReturnCodes ReWriteNDFileWithNotification(string companyFile, bool rewriteWrongNdFile)
        {
            return CreateNdFile(companyFile, rewriteWrongNdFile);
        }

        /// <summary>
        /// Gives read and write on path to everyone, as the service user would need.
        /// </summary>
        public static void SetPermissionsForSpecificQBDataServiceUser(string path, string userName, out bool permissionSet)
        {
            permissionSet = ShareAndSetFolderPermissions.GrantReadWrite(path);
        }
    }

    public static class ShareAndSetFolderPermissions
    {
        public enum SharingFolderErr
        {
            Failure = 0,
            Success = 1,
            AlreadyShared = 2,
            AccessDenied = 3,
            InvalidShareName = 4
        }

        public const string SHARES_KEY = @"SYSTEM\CurrentControlSet\Services\LanmanServer\Shares";
        private const int MAX_SHARE_NAME = 80;
        private static readonly char[] INVALID_SHARE_NAME_CHARS = "\"/\\[]:|<>+=;,?*".ToCharArray();

        [DllImport("libc", SetLastError = true)]
        private static extern int chmod(string path, uint mode);

        /// <summary>
        /// Shares folderPath under shareName. A folder that does not exist gives Failure, a name
        /// Windows would refuse gives InvalidShareName, a name already shared for another folder
        /// gives AlreadyShared, and a registry that cannot be written gives AccessDenied. With
        /// setPermissions, everyone also gets read and write on the folder.
        /// </summary>
        public static SharingFolderErr ShareFolder(string folderPath, string shareName, string description, bool isVista, bool setPermissions)
        {
            if (!Directory.Exists(folderPath))
            {
                return SharingFolderErr.Failure;
            }
            if (shareName.Length == 0 || shareName.Length > MAX_SHARE_NAME || shareName.IndexOfAny(INVALID_SHARE_NAME_CHARS) >= 0)
            {
                return SharingFolderErr.InvalidShareName;
            }

            string folder = FullFolderPath(folderPath);
            try
            {
                using (RegistryKey shares = Registry.LocalMachine.CreateSubKey(SHARES_KEY))
                {
                    string sharedFolder = shares.GetValue(shareName) as string;
                    if (sharedFolder != null && sharedFolder != folder)
                    {
                        return SharingFolderErr.AlreadyShared;
                    }
                    shares.SetValue(shareName, folder);
                }
            }
            catch (Exception)
            {
                return SharingFolderErr.AccessDenied;
            }

            if (setPermissions)
            {
                GrantReadWrite(folder);
            }
            return SharingFolderErr.Success;
        }

        /// <summary>
        /// Whether the folder that holds fileName is shared under any name.
        /// </summary>
        public static bool IsFolderSharedOverNetwork(string fileName)
        {
            string folder = FullFolderPath(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            using (RegistryKey shares = Registry.LocalMachine.OpenSubKey(SHARES_KEY))
            {
                if (shares != null)
                {
                    foreach (string shareName in shares.GetValueNames())
                    {
                        if (folder == shares.GetValue(shareName) as string)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public static bool SpecialPermissionsForVistaAndHigherVersions(string folderPath, string shareName, string description)
        {
            return GrantReadWrite(folderPath);
        }

        public static bool SetAccessControl4Fodler(string folderPath)
        {
            return GrantReadWrite(folderPath);
        }

        public static bool SetAccessControlForCurrentUserForFolder(string folderPath)
        {
            return GrantReadWrite(folderPath);
        }

        /// <summary>
        /// Gives everyone read and write on a file, and read, write and entry on a folder.
        /// </summary>
        internal static bool GrantReadWrite(string path)
        {
            string fullPath = FullFolderPath(path);
            if (Directory.Exists(fullPath))
            {
                return chmod(fullPath, Convert.ToUInt32("777", 8)) == 0;
            }
            return File.Exists(fullPath) && chmod(fullPath, Convert.ToUInt32("666", 8)) == 0;
        }

        private static string FullFolderPath(string path)
        {
            string fullPath = Path.GetFullPath(path);
            return fullPath.Length > 1 ? fullPath.TrimEnd(Path.DirectorySeparatorChar) : fullPath;
        }
    }
}
