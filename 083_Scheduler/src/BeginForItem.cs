/*
 * Schedule item holding a MaxCount, written as the MaxCount XML attribute and announced only when
 * it really changes, plus a settable CurrCount.
 */
using System;
#region

using System.Xml.Serialization;
using Utility;

#endregion

namespace Scheduler
{
    public class BeginForItem : ScheduleItem
    {
        private int _maxCount;

        [XmlAttribute(AttributeName = "MaxCount")]
        public int MaxCount
        {
            get { return _maxCount; }
            set
            {
                if (_maxCount != value)
                {
                    _maxCount = value;
                    InvokePropertyChanged(this, new EventArgs());
                }
            }
        }

        public int CurrCount { get; set; }


        public override string ToString()
        {
            string result = SchedulerResources.hm;
            // A MaxCount of 0 shows one fixed text; any other value is appended to a different
            // resource text, e.g. 5 gives that text followed by 5.
            if (0 != MaxCount)
                result = SchedulerResources.hl + MaxCount;
            return result;
        }
    }
}
