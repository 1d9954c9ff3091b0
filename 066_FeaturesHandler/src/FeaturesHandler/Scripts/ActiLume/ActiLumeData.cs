/*
 * Holds settings as two mutable property bags, one general and one describing a night-mode hour
 * window with an intensity. Neither class does work of its own: each property only reads or writes
 * its backing field, with no checks, events or cross-field rules, so callers may set values in any
 * order.
 */
namespace FeaturesHandler.Scripts.ActiLume
{
    public class ActiLumeWiredGeneralData
    {
        #region PublicAccessors
        /// <summary>
        /// The accessors are internal while the classes are public, so code outside this assembly
        /// can create an instance but cannot read or set any value.
        /// </summary>
        internal int Level
        {
            get { return level; }
            set { level = value; }
        }
        internal int Step
        {
            get { return step; }
            set { step = value; }
        }
        internal int Offset
        {
            get { return offset; }
            set { offset = value; }
        }
        internal int Duration
        {
            get { return duration; }
            set { duration = value; }
        }
        internal int Interval
        {
            get { return interval; }
            set { interval = value; }
        }
        internal bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }
        internal bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }
        internal int Priority
        {
            get { return priority; }
            set { priority = value; }
        }
        internal int Count
        {
            get { return count; }
            set { count = value; }
        }
        internal bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }
        internal bool IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }
        #endregion
        #region Private Members
        /// <summary>
        /// Fields start at the language defaults, so every int is zero and every bool false until
        /// assigned.
        /// </summary>
        private int level;
        private int step;
        private int offset;
        private int duration;
        private int interval;
        private bool isEnabled;
        private bool isVisible;
        private int priority;
        private int count;
        private bool isActive;
        private bool isLocked;
        #endregion
    }

    
    public class ActiLumeWiredNightModeData
    {
        #region PublicAccessors
        /// <summary>
        /// StartHour and EndHour accept any int, such as -1 or 30, and EndHour may be smaller than
        /// StartHour.
        /// </summary>
        internal int StartHour
        {
            get { return startHour; }
            set { startHour = value; }
        }
        internal int EndHour
        {
            get { return endHour; }
            set { endHour = value; }
        }
        internal int Intensity
        {
            get { return intensity; }
            set { intensity = value; }
        }
       

        #endregion
        #region Private Members
        /// <summary>
        /// A new instance has StartHour, EndHour and Intensity all zero.
        /// </summary>
        private int startHour;
        private int endHour;
        private int intensity;
        #endregion

    }

}
