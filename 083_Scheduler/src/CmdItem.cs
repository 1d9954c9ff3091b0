/*
 * Schedule item that names a command by a numeric id and carries its data bytes. Only CmdId and
 * Data reach XML as attributes. Data is the comma-separated text form of DataArray, so reading XML
 * rebuilds the byte array through the Data setter. CmdName and CmdGroup live only in memory, and
 * ToString formats the name together with the data text.
 */
using System;
#region

using System.Xml.Serialization;
using Utility;

#endregion

namespace Scheduler
{
    public class CmdItem : ScheduleItem
    {
        private int _cmdId;
        private string _cmdName = string.Empty;
        private string _cmdGroup = string.Empty;

        private byte[] _data = new byte[1];

        #region Properties
        /// <summary>
        /// Unlike the other setters, this one raises no property-changed notice.
        /// </summary>
        [XmlIgnore]
        public string CmdGroup
        {
            get { return _cmdGroup; }
            set
            {
                _cmdGroup = value;
            }
        }

        [XmlIgnore]
        public string CmdName
        {
            get { return _cmdName; }
            set
            {
                _cmdName = value;
                InvokePropertyChanged(this, new EventArgs());
            }
        }

        [XmlIgnore]
        public byte[] DataArray
        {
            get { return _data; }
            set
            {
                _data = value;
                InvokePropertyChanged(this, new EventArgs());
            }
        }

        [XmlAttribute(AttributeName = "Data")]
        public string Data
        {
            // Joins every byte in decimal with commas and no spaces, e.g. bytes 1, 2 and 255 give
            // "1,2,255".
            get
            {
                var outpString = string.Empty;

                for (var i = 0; i < DataArray.Length; i++)
                {
                    if (i != 0)
                        outpString += ",";
                    outpString += DataArray[i];
                }

                return outpString;
            }
            // Each comma-separated part must parse as a decimal byte. If any part fails, e.g.
            // "1,300" or an empty string, DataArray keeps its old bytes, yet listeners are still
            // notified. A success replaces DataArray, which notifies once, and this line then
            // notifies a second time.
            set
            {
                var splitString = value.Split(',');
                var valueArray = new byte[splitString.Length];
                bool wrongValue = false;
                for (int i = 0; i < valueArray.Length; i++)
                {
                    if (byte.TryParse(splitString[i], out var parsedValue))
                    {
                        valueArray[i] = parsedValue;
                    }
                    else
                    {
                        wrongValue = true;
                    }
                }
                if (!wrongValue)
                    DataArray = valueArray;

                InvokePropertyChanged(this, new EventArgs());
            }
        }

        [XmlAttribute(AttributeName = "CMD")]
        public int CmdId
        {
            get { return _cmdId; }
            set
            {
                _cmdId = value;
                InvokePropertyChanged(this, new EventArgs());
            }
        }
        #endregion

        #region Public Methods
        public override string ToString()
        {
            return string.Format(SchedulerResources.hn, CmdName, Data);
        }
        #endregion
    }
}
