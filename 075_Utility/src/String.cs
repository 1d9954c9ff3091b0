/*
 * Extension and helper methods for strings: fitting text into a pixel width by measuring
 * candidates with a Graphics object, capitalizing a first letter, and judging whether the current
 * Windows user could write a file at a path. The path check finds the nearest existing folder,
 * keeps its access rules for the user or the user's groups, and needs the right to write there or
 * to create folders beneath it. Errors met while checking mostly become false.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Utility
{
    public static class String
    {
        /// <summary>
        /// Same as the five-argument form with no suffix; a null suffix concatenates as nothing.
        /// </summary>
        public static string Truncate(string inputString, Graphics g, Font font, int width)
        {
            return Truncate(inputString, g, font, width, null);
        }

        public static string Truncate(string inputString, Graphics g, Font font, int width, string suffix)
        {
            // The full text plus suffix is tried first; the width is cast to int, so 100.7
            // measured pixels fits a width of 100.
            var truncated = inputString + suffix;
            var sizeF = g.MeasureString(truncated, font);
            if ((int)sizeF.Width <= width)
                return truncated;

            // Then characters are dropped from the end one at a time with the ellipsis and suffix
            // appended until the width fits, so "Report" tries "Report...", then "Repor...", and
            // so on.
            var ending = "..." + suffix;
            for (var index = inputString.Length; index >= 1; --index)
            {
                truncated = inputString.Substring(0, index) + ending;
                sizeF = g.MeasureString(truncated, font);
                if ((int)sizeF.Width <= width)
                    return truncated;
            }

            // If not even one character plus the ending fits, that shortest form is returned; an
            // empty input skips the loop and returns the input plus suffix even though it was too
            // wide.
            return truncated;
        }

        /// <summary>
        /// Checks if FilePath is valid
        /// </summary>
        /// <param name="filePath"> string for file path </param>
        /// <returns></returns>
        public static bool IsValidFilePath(this string filePath)
        {
            try
            {
                var info = new FileInfo(filePath);
                // An existing file counts as writable unless it is read-only; an attribute value
                // of -1 also counts as not read-only.
                if (info.Exists)
                    return (int)info.Attributes == -1 ||
                           (info.Attributes & FileAttributes.ReadOnly) != FileAttributes.ReadOnly;
                if ((int)info.Attributes != -1 &&
                    (info.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
                    return false;

                // For a file whose folders do not exist yet, rights are checked on the closest
                // existing ancestor; this throws for a null directory or a missing root, and the
                // catches below turn that into false.
                var directoryInfo = RetrieveRootDirectory(info.Directory);

                var accessControl = directoryInfo.GetAccessControl(AccessControlSections.Access);
                // Explicit and inherited rules are both read, with identities as security
                // identifiers so they compare directly with the user's SIDs.
                var accessRules = accessControl.GetAccessRules(true, true, typeof(SecurityIdentifier));

                // Only rules for the current user or one of the user's groups count; a matching
                // deny rule wins, otherwise any single allow rule granting the needed right is enough.
                using (var identity = WindowsIdentity.GetCurrent())
                {
                    // Materialized once because it is scanned twice, first for deny rules and then
                    // for allow rules.
                    var userRules = accessRules.Cast<AuthorizationRule>().Where(rule =>
                        (identity.User != null && identity.User.Equals(rule.IdentityReference)) ||
                        (identity.Groups != null && identity.Groups.Contains(rule.IdentityReference))).ToList();

                    if (userRules.Any(rule => (rule as AccessRule)?.AccessControlType == AccessControlType.Deny &&
                                              CheckAccessRight(rule, directoryInfo, info)))
                        return false;

                    return userRules.Any(rule => (rule as AccessRule)?.AccessControlType == AccessControlType.Allow &&
                                                 CheckAccessRight(rule, directoryInfo, info));
                }
            }
            catch (ArgumentNullException)
            {
                // ArgumentNullException must be caught before its base ArgumentException, and
                // PlatformNotSupportedException before NotSupportedException, or the catches would
                // not compile.
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (PathTooLongException)
            {
                return false;
            }
            catch (PlatformNotSupportedException)
            {
                // No Windows access rules on this platform: the file system decides when the file is written.
                return true;
            }
            catch (NotSupportedException)
            {
                return false;
            }
            catch (System.Security.SecurityException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Uppercases the first character of String
        /// </summary>
        /// <param name="value"> string to change </param>
        /// <returns></returns>
        public static string ToUpperFirstLetter(this string value)
        {
            // A null or empty string gives an empty string; otherwise only the first character
            // changes, following the current culture's casing.
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            var charArray = value.ToCharArray();
            charArray[0] = char.ToUpper(charArray[0]);
            return new string(charArray);
        }

        /// <summary>
        /// Checks if Access Rule is sufficient
        /// </summary>
        /// <param name="rule"> rule to check </param>
        /// <param name="di"> directory info </param>
        /// <param name="fileInfo"> file info </param>
        /// <returns></returns>
        private static bool CheckAccessRight(AuthorizationRule rule, DirectoryInfo di, FileInfo fileInfo)
        {
            var accessRule = rule as FileSystemAccessRule;
            if (accessRule == null)
                return false;

            // If the nearest existing folder is the file's own folder, writing there is enough;
            // otherwise folders must be made, so for a\b\c.txt with only a present the rule must
            // grant CreateDirectories.
            var fileSystemRights = di.FullName == fileInfo.DirectoryName
                ? FileSystemRights.Write
                : FileSystemRights.CreateDirectories;

            // A rights value of -1 grants everything; otherwise every bit of the needed right must
            // be set.
            return accessRule.FileSystemRights == (FileSystemRights)(-1) ||
                   ((accessRule.FileSystemRights & fileSystemRights) == fileSystemRights);
        }

        /// <summary>
        /// Returns the nearest existing directory of a given directory
        /// </summary>
        /// <param name="subDirectoryInfo"> directory info </param>
        /// <returns></returns>
        private static DirectoryInfo RetrieveRootDirectory(DirectoryInfo subDirectoryInfo)
        {
            if (subDirectoryInfo == null)
                throw new ArgumentNullException(nameof(subDirectoryInfo), "Not a valid DirectoryInfo reference");

            if (subDirectoryInfo.Exists)
                return subDirectoryInfo;

            var parentDirectory = subDirectoryInfo.Parent;
            if (parentDirectory == null)
                throw new ArgumentException(string.Format("Not a valid DirectoryInfo reference: {0}",
                    subDirectoryInfo.FullName), nameof(subDirectoryInfo));

            // Climbs one parent at a time; more than 255 missing levels, or reaching a root with
            // no parent, throws ArgumentException.
            var levels = 0;
            while (!parentDirectory.Exists)
            {
                if (++levels > 255)
                    throw new ArgumentException("Not a valid DirectoryInfo reference", nameof(subDirectoryInfo));
                parentDirectory = parentDirectory.Parent;
                if (parentDirectory == null)
                    throw new ArgumentException(string.Format("Not a valid DirectoryInfo reference: {0}",
                        subDirectoryInfo.FullName), nameof(subDirectoryInfo));
            }

            return parentDirectory;
        }
    }
}
