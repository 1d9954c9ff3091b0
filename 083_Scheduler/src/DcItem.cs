/*
 * Holds one data-access step made of a type, a source DC and address, an optional target DC and
 * address, and a value given as text. Setting Data or changing DataSize runs ParseData. ParseData
 * turns the text into exactly DataSize bytes in DataArray, either from a comma list of byte values
 * or from one decimal number that CheckValue checks and that is stored big-endian. On any parse
 * failure DataArray keeps its previous bytes and DataParseErrorOccurred carries a formatted
 * message. ToString builds display text whose detail depends on ShowMemoryBankDetails and
 * ItemType.
 */
using System;
#region

using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Utility;

#endregion

namespace Scheduler
{
    /// <summary>
    /// XmlSerializer uses DCItem, not the class name, as this type's XML name.
    /// </summary>
    [XmlType(TypeName = "DCItem")]
    public class DcItem : ScheduleItem
    {
        private string _dc = string.Empty;
        private string _field = string.Empty;
        private byte[] _data = new byte[1];
        private string _dataString = "0";
        private int _dataSize = 1;
        private string _toDc = string.Empty;
        private string _toField = string.Empty;
        private DcItemType _type;
        private bool _dataCorrectlyParsed = false;

        #region Properties

        /// <summary>
        /// Raised by ParseData with a formatted message for each failure; outside the class it is
        /// the only sign that DataArray was left unchanged.
        /// </summary>
        public event EventHandler<ParseErrorEventArgs> DataParseErrorOccurred;

        [XmlAttribute(AttributeName = "Type")]
        public DcItemType ItemType
        {
            get { return _type; }
            set
            {
                _type = value;
                InvokePropertyChanged(this, new EventArgs());
            }
        }

        [XmlAttribute(AttributeName = "DC")]
        public string Dc
        {
            get { return _dc; }
            set
            {
                _dc = value ?? string.Empty;
                InvokePropertyChanged(this, new EventArgs());
            }
        }

        [XmlAttribute(AttributeName = "Addr")]
        public string Field
        {
            get { return _field; }
            set
            {
                _field = value ?? string.Empty;
                InvokePropertyChanged(this, new EventArgs());
            }
        }

        [XmlAttribute(AttributeName = "ToDC")]
        public string ToDc
        {
            get { return _toDc; }
            set
            {
                _toDc = value ?? string.Empty;
                InvokePropertyChanged(this, new EventArgs());
            }
        }

        [XmlAttribute(AttributeName = "ToAddr")]
        public string ToField
        {
            get { return _toField; }
            set
            {
                _toField = value ?? string.Empty;
                InvokePropertyChanged(this, new EventArgs());
            }
        }

        [XmlAttribute(AttributeName = "DataSize")]
        public int DataSize
        {
            get { return _dataSize; }
            set
            {
                // Only a real change reparses. The stored Data text is parsed again with the new
                // size, so a list or number that fit before may now fail, and no property-changed
                // notice is raised here.
                if (_dataSize != value)
                {
                    _dataSize = value;
                    ParseData();
                }
            }
        }

        [XmlAttribute(AttributeName = "Data")]
        public string Data
        {
            get { return _dataString; }
            // The text is stored even when parsing fails, and listeners are notified either way,
            // so Data can disagree with DataArray.
            set
            {
                _dataString = value;
                ParseData();
                InvokePropertyChanged(this, new EventArgs());
            }
        }

        [XmlIgnore]
        public byte[] DataArray => _data;

        [XmlIgnore]
        public bool ShowMemoryBankDetails { get; set; }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            string msg = SchedulerResources.hp;
            // With details on, the enum name follows the prefix directly. For example, Write with
            // Field 10 and Data 1,2 gives the prefix, then "Write 10 1,2". Otherwise only a space
            // and Field are appended.
            if (ShowMemoryBankDetails)
            {
                msg += ItemType;

                switch (ItemType)
                {
                    case DcItemType.Read:
                        msg = msg + " " + Field + " " + Dc;
                        break;
                    case DcItemType.Write:
                        msg = msg + " " + Field + " " + Data;
                        break;
                    case DcItemType.Verify:
                        msg = msg + " " + Field + " " + Data;
                        break;
                    case DcItemType.Copy:
                        msg = msg + " " + Field + " " + Dc + " TO " + ToField + " " + ToDc;
                        break;
                }
            }
            else
            {
                msg = msg + " " + Field;
            }

            return msg;
        }

        #endregion

        private void ParseData()
        {
            if (_dataString.Contains(","))
            {
                // The number of commas plus one is the element count. "1,2,3" with DataSize 2 is
                // three elements, so it fails before any byte is parsed.
                if (_dataString.Count(x => x == ',' ) + 1 > _dataSize)
                {
                    _dataCorrectlyParsed = false;
                    OnDcProcessFailed(string.Format(SchedulerResources.ho, _dataSize));
                    return;
                }
            }

            // This is a fresh array of DataSize zeros, so a shorter list leaves its trailing bytes
            // at 0; "5,6" with DataSize 4 gives 5,6,0,0.
            byte[] valueArray = new byte[_dataSize];

            if (_dataString.Contains(","))
            {
                var splitChar = new char[] { ',' };
                var splitArray = _dataString.Split(splitChar);
                for (int i = 0; i < splitArray.Length; i++)
                {
                    // Each part is tried as decimal first and only then as hex, so "FF" gives 255
                    // but "10" is always ten, never sixteen.
                    if (byte.TryParse(splitArray[i], out var parseResult))
                    {
                        valueArray[i] = parseResult;
                    }
                    else if (byte.TryParse(splitArray[i], System.Globalization.NumberStyles.AllowHexSpecifier, null, out parseResult))
                    {
                        valueArray[i] = parseResult;
                    }
                    else
                    {
                        _dataCorrectlyParsed = false;
                        OnDcProcessFailed(string.Format(SchedulerResources.hq, splitArray[i]));
                        return;
                    }
                }
            }
            else
            {
                // Without a comma, the whole text must be one unsigned decimal number that fits in
                // 64 bits.
                if (!ulong.TryParse(_dataString, out ulong value))
                {
                    _dataCorrectlyParsed = false;
                    OnDcProcessFailed(string.Format(SchedulerResources.hr, _dataString));
                    return;
                }

                if (!CheckValue(value, out ulong maxValue))
                {
                    _dataCorrectlyParsed = false;
                    OnDcProcessFailed(string.Format(SchedulerResources.hp, _dataString, maxValue));
                    return;
                }
                // GetBytes follows machine byte order, so reversing on little-endian hosts gives
                // big-endian. The last DataSize bytes are the low-order ones, e.g. 300 with
                // DataSize 2 becomes 0x01,0x2C.
                var bytes = BitConverter.GetBytes(value);

                if (BitConverter.IsLittleEndian)
                    Array.Reverse(bytes);
                int startIndex = bytes.Length - _dataSize;
                Array.Copy(bytes, startIndex, valueArray, 0, _dataSize);
            }

            _dataCorrectlyParsed = true;
            _data = valueArray;
        }


        /// <summary>
        /// Passes only when no bit from position DataSize*8 upward is set. For example, with
        /// DataSize 2 the mask is 0xFFFFFFFFFFFF0000, so 300 passes and 70000 fails.
        /// </summary>
        private bool CheckValue(ulong value, out ulong maxValue)
        {
            ulong mask = ulong.MaxValue;

            // C# takes a ulong shift count modulo 64, so shifting by 64 would leave the mask
            // unchanged; sizes of 8 or more therefore use an empty mask and accept every value.
            mask = _dataSize >= 8 ? 0uL : mask << (_dataSize * 8);

            maxValue = ~mask;

            return ((value & mask) == 0);
        }


        private void OnDcProcessFailed(string message)
        {
            // With no subscriber a failure goes unreported, and only the old DataArray remains.
            if (DataParseErrorOccurred != null)
            {
                DataParseErrorOccurred(this, new ParseErrorEventArgs(message));
            }
        }

        /// <summary>
        /// XmlSerializer writes enum members by name in the Type attribute, so renaming a member
        /// changes the stored text.
        /// </summary>
        public enum DcItemType
        {
            Read = 0,
            Write = 1,
            Verify = 2,
            Copy = 3
        }
    }
}
