/*
 * Adds an allow rule to an existing file's access control list that gives the Everyone group full
 * control, and writes the list back at once. Null, empty or missing paths and non-Windows systems
 * return without any change.
 */
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Utility
{
    public static class FilePermissions
    {
        public static void GrantEveryoneAccess(string fullPath)
        {
            if (string.IsNullOrEmpty(fullPath))
                return;

            if (!File.Exists(fullPath)) return;

            // Access control lists exist on Windows only; elsewhere the file keeps the rights it
            // was created with.
            if (System.Environment.OSVersion.Platform != System.PlatformID.Win32NT) return;

            var info = new DirectoryInfo(fullPath);
            var security = info.GetAccessControl();
            // NoPropagateInherit limits the inherited rule to immediate children and stops it from
            // passing further down.
            security.AddAccessRule(new FileSystemAccessRule(
                new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                FileSystemRights.FullControl,
                InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit,
                PropagationFlags.NoPropagateInherit,
                AccessControlType.Allow));
            info.SetAccessControl(security);
        }
    }
}
