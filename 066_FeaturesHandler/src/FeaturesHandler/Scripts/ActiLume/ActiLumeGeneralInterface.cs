/*
 * Holds two sets of settings as plain mutable records: one with numeric values, an active switch,
 * a retry count and a byte of flags, the other with an index, three booleans, a capacity and an
 * offset. Each property reads or writes its backing field directly, with no checks, so callers
 * must enforce any ranges.
 */
namespace FeaturesHandler.Scripts.ActiLume
{
    /// <summary>
    /// No constructor sets the fields, so a new instance holds zeros and false. The class is public
    /// but its members are internal, so outside code can create it but not read or set it.
    /// </summary>
    public class ActiLumeWiredModeGeneralData
    {
        int mode, speed, timeout, priority, level, interval, threshold, limit;
        bool isActive;
        int retries;
        /// <summary>
        /// As a byte, Flags can only hold values from 0 to 255.
        /// </summary>
        byte flags;

        /// <summary>
        /// Negative or out-of-range numbers are stored unchanged here and in every setter below.
        /// </summary>
        internal int Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        internal int Speed
        {
            get { return speed; }
            set { speed = value; }
        }

        internal int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        internal int Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        internal int Level
        {
            get { return level; }
            set { level = value; }
        }

        internal int Interval
        {
            get { return interval; }
            set { interval = value; }
        }

        internal int Threshold
        {
            get { return threshold; }
            set { threshold = value; }
        }

        internal int Limit
        {
            get { return limit; }
            set { limit = value; }
        }

        internal bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        internal int Retries
        {
            get { return retries; }
            set { retries = value; }
        }

        internal byte Flags
        {
            get { return flags; }
            set { flags = value; }
        }
    }

    /// <summary>
    /// A new instance starts with index, capacity and offset at zero and all three booleans false.
    /// </summary>
    public class ActiLumeWiredModeGroupData
    {
        int index;
        bool isLinked, isLocked, isVisible;
        int capacity, offset;

        internal int Index
        {
            get { return index; }
            set { index = value; }
        }

        internal bool IsLinked
        {
            get { return isLinked; }
            set { isLinked = value; }
        }

        internal bool IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }

        internal bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        internal int Capacity
        {
            get { return capacity; }
            set { capacity = value; }
        }

        internal int Offset
        {
            get { return offset; }
            set { offset = value; }
        }
    }

}
