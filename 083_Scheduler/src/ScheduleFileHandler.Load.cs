using System;

namespace Scheduler
{
    public partial class ScheduleFileHandler
    {
        /// <summary>
        /// A .mos file is decrypted before it is read; every other file is read as plain XML.
        /// </summary>
        private Func<string, Type, object> LoadFunctionByExtension(string filePath)
        {
            if (GetExtensionOfFile(filePath) == FileExtension.Mos)
            {
                return _fileAccessor.LoadAndDecrypt;
            }

            return _fileAccessor.Load;
        }
    }
}
