/*
 * Saves schedules either as XML or as encrypted Mos files through an injected file accessor, and
 * loads them back. Load reads the file with a function chosen from its path. When that typed read
 * throws InvalidOperationException, it rereads the file as a bare list of schedule items. It then
 * upgrades the resulting schedule, parses its memory bank details and updates its command names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FileHandler;

namespace Scheduler
{
    /// <summary>
    /// Class responsible for saving and loading scheduler files.
    /// </summary>
    public partial class ScheduleFileHandler
    {
        private readonly INonStaticFileAccessor _fileAccessor;

        public ScheduleFileHandler(INonStaticFileAccessor fileAccessor)
        {
            _fileAccessor = fileAccessor;
        }

        public void SaveToFile(string filePath, Schedule scheduleToSave, FileExtension fileExtension)
        {
            // Any value other than Xml, which here can only be Mos, goes to the encrypted save.
            if (fileExtension == FileExtension.Xml)
            {
                SaveScheduleToXmlFile(filePath, scheduleToSave);
            }
            else
            {
                SaveScheduleToEncryptedMosFile(filePath, scheduleToSave);
            }
        }

        /// <summary>
        /// Loads the schedule from the given file.
        /// </summary>
        /// <returns>Returns a <see cref="Schedule"/> if the file has been loaded successfully or <see langword="null"/> otherwise.</returns>
        public Schedule Load(string filePath, bool showMemoryBankDetails, Dictionary<int, string> commandsDictionary)
        {
            var loadFunction = LoadFunctionByExtension(filePath);
            Schedule result = null;
            try
            {
                result = (Schedule)loadFunction(filePath, typeof(Schedule));
                // The display flag and the command dictionary come from the caller and are set
                // after deserialization.
                result.ShowMemoryBankDetails = showMemoryBankDetails;
                result.CommandsDictionary = commandsDictionary;
            }
            catch (InvalidOperationException)
            {
                // The fallback reads the file as a plain List<ScheduleItem> and copies the items
                // in order into a new schedule with FileVersion 0.
                var oldScheduleItems = (List<ScheduleItem>)_fileAccessor.Load(filePath, typeof(List<ScheduleItem>));
                result = new Schedule(showMemoryBankDetails, commandsDictionary){FileVersion = 0};
                foreach (var oldScheduleItem in oldScheduleItems)
                {
                    result.ScheduleItems.AddLast(oldScheduleItem);
                }
            }
            finally
            {
                // This runs after either path. If no schedule was built, the post-processing is
                // skipped and the exception propagates.
                if (result != null)
                {
                    result.Upgrade();
                    result.ParseMemoryBankDetails();
                    result.UpdateCommandNames();
                }
            }

            return result;
        }

        private FileExtension GetExtensionOfFile(string filePath)
        {
            var extension = Path.GetExtension(filePath);
            // A path without an extension throws FileFormatException.
            if (string.IsNullOrEmpty(extension))
            {
                throw new FileFormatException();
            }

            extension = extension.Replace(".", string.Empty);
            // The comparison is case-sensitive against lowercase "mos": "a.mos" gives Mos, while
            // "a.MOS" or "a.txt" give Xml.
            if (extension.Equals(FileExtension.Mos.ToString().ToLower()))
            {
                return FileExtension.Mos;
            }

            return FileExtension.Xml;
        }

        private void SaveScheduleToXmlFile(string filePath, Schedule schedule)
        {
            _fileAccessor.SaveObjectToXml(filePath, schedule, schedule.GetType());
        }

        private void SaveScheduleToEncryptedMosFile(string filePath, Schedule schedule)
        {
            _fileAccessor.SerializeObjectAndEncrypt(schedule, filePath);
        }

        public enum FileExtension
        {
            Xml, Mos
        }
    }
}
