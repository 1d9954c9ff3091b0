/*
 * Starts an existing file through the operating system, and builds a fixed executable path beneath
 * the shared application data folder. The class name hides System.Diagnostics.Process, so the
 * system type is written out in full.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Utility
{
    public static class Process
    {
        public static void StartProcess(string path)
        {
            if(File.Exists(path))
                System.Diagnostics.Process.Start(path);
            else
            {
                throw new FileNotFoundException("File not found", path);
            }
        }

        /// <summary>
        /// An entry assembly titled "App" gives CommonApplicationData\App\bin\Debug\ plus the
        /// executable name. With no single title attribute, or an empty title, only the data folder
        /// is returned.
        /// </summary>
        public static string GetDebugLocation()
        {
            const string fileExt = @"\bin\Debug\WELNETOR.MiddlewareInstaller.exe";

            var commonAppFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var customAttributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            if (customAttributes.Length != 1)
            {
                return commonAppFolder;
            }

            var appName = ((AssemblyTitleAttribute)customAttributes[0]).Title;
            if (appName.Length <= 0) return commonAppFolder;

            // The leading backslash is trimmed because Path.Combine would treat a rooted second
            // part as the whole path.
            return Path.Combine(Path.Combine(commonAppFolder, appName), fileExt.TrimStart('\\'));
        }
    }
}
