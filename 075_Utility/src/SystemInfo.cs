/*
 * Gathers diagnostic text about the machine and process: the operating system name from a WMI
 * query, the computer name, the assembly location, administrator status and the current thread's
 * culture settings, filled into resource format strings. Every property recomputes on each read,
 * so each read of FullSystemInfo runs the WMI query again.
 */
using System;
using System.Management;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;

namespace Utility
{
    public static class SystemInfo
    {
        /// <summary>
        /// Returns information about system in a summary
        /// </summary>
        public static string FullSystemInfo
        {
            get
            {
                // The four values fill placeholders 0 to 3 of the resource format in this order.
                var str = string.Format(Strings.SystemInfoFormat, OperatingSystemName, ComputerName, AssemblyInfo.GetAssemblyLocation(),
                     RunningAsAdministrator    ? Strings.Yes : Strings.No);
                // The two sections are joined with CRLF line breaks for display as plain text.
                return string.Format("System:\r\n{0}\r\nCulture:\r\n{1}", str, CultureInfoSummary);
            }
        }

        /// <summary>
        /// Returns the Name of the Computer
        /// </summary>
        public static string ComputerName
        {
            get { return SystemInformation.ComputerName; }
        }

        /// <summary>
        /// Returns the Name of the OperatingSystem
        /// </summary>
        public static string OperatingSystemName
        {
            get
            {
                var str = string.Empty;
                using (var managementObjectSearcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem"))
                {
                    using (var enumerator = managementObjectSearcher.Get().GetEnumerator())
                    {
                        // Takes the Caption of the first result that is a ManagementObject,
                        // trimmed; with no such result the empty string is returned.
                        while (enumerator.MoveNext())
                        {
                            var current = enumerator.Current;
                            var managementObject = current as ManagementObject;
                            if (managementObject != null)
                            {
                                str = managementObject["Caption"].ToString().Trim();
                                break;
                            }
                        }

                        return str;
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the App is running as Admin
        /// </summary>
        public static bool RunningAsAdministrator
        {
            get
            {
                // Checks whether the current process identity is in the built-in Administrators
                // role; a null identity counts as not administrator.
                var current = WindowsIdentity.GetCurrent();
                if (current == null)
                    return false;
                var windowsPrincipal = new WindowsPrincipal(current);
                return windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        /// <summary>
        /// Returns Information about the culture in a summary
        /// </summary>
        public static string CultureInfoSummary
        {
            get
            {
                // Reads the calling thread's culture, so threads with different cultures give
                // different summaries; the five values map to placeholders 0 to 4 of the format.
                var currentCulture = Thread.CurrentThread.CurrentCulture;
                return string.Format(Strings.CultureInfoFormat, currentCulture.DisplayName, currentCulture.IetfLanguageTag,
                    currentCulture.DateTimeFormat.ShortDatePattern,
                     currentCulture.TextInfo.IsRightToLeft    ? Strings.Yes : Strings.No,currentCulture.NumberFormat.NumberDecimalSeparator);
            }
        }
    }
}
