using System;

namespace FeatureActiveCooling
{
    /// <summary>
    ///     CLass to store the temperature schedule.
    /// </summary>
    public class ActiveCoolingTempSchedule
    {
        /// <summary>
        ///     Occurs when parameter changes.
        /// </summary>
        public event EventHandler ParameterChanged;

        /// <summary>
        ///     The fan start temperature.
        /// </summary>
        private int _fanStart;

        /// <summary>
        ///     The fan maximum temperature.
        /// </summary>
        private int _fanMax;

        /// <summary>
        ///     Gets the fan start temperature.
        /// </summary>
        /// <value>
        ///     The fan start.
        /// </value>
        public int FanStart
        {
            get => _fanStart; 
            set
            {
                // Setting the same value raises no event.
                if (_fanStart == value)
                {
                    return;
                }
                _fanStart = value;
                OnParameterChanged();
            }
        }

        /// <summary>
        ///     Gets the fan max temperature.
        /// </summary>
        /// <value>
        ///     The fan maximum.
        /// </value>
        public int FanMax
        {
            get => _fanMax; 
            set
            {
                if (_fanMax == value)
                {
                    return;
                }
                _fanMax = value;
                OnParameterChanged();
            }
        }

        /// <summary>
        ///     Validate and copy all parameters.
        /// </summary>
        /// <param name="schedule">The schedule.</param>
        public void Copy(ActiveCoolingTempSchedule schedule)
        {
            // Both fields are written before any notification, so a listener never sees a
            // half-copied schedule, and at most one event is raised.
            var isUpdated = false;

            // Fields are set directly rather than through the properties, which would raise one
            // event per changed field.
            if (_fanStart != schedule.FanStart)
            {
                _fanStart = schedule.FanStart;
                isUpdated = true;
            }

            if (_fanMax != schedule.FanMax)
            {
                _fanMax = schedule.FanMax;
                isUpdated = true;
            }

            if (isUpdated)
            {
                OnParameterChanged();
            }
        }

        /// <summary>
        ///     Called when parameter changed.
        /// </summary>
        private void OnParameterChanged()
        {
            // The null-conditional call makes raising with no subscribers a no-op.
            ParameterChanged?.Invoke(this, new EventArgs());
        }
    }
}
