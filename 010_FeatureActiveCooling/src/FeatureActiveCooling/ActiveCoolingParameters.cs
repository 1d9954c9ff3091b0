using FeatureActiveCooling.Properties;

namespace FeatureActiveCooling
{
    /// <summary>
    ///     Class to store the parameter identifiers.
    /// </summary>
    public static class ActiveCoolingParameters
    {
        /// <summary>
        ///     Gets the B-Value name.
        /// </summary>
        /// <value>
        ///     The Value of B.
        /// </value>
        public static string Betavalue => Tag.Beta;

        /// <summary>
        ///     Gets the R-Value name.
        /// </summary>
        /// <value>
        ///     The R-Value.
        /// </value>
        public static string Resistancevalue => Tag.R;

        /// <summary>
        ///     Gets the schedule parameter identifier.
        /// </summary>
        /// <value>
        ///     The schedule.
        /// </value>
        public static string Schedule => Tag.ScheduleTag;

        /// <summary>
        ///     Gets the temperature values identifier.
        /// </summary>
        /// <value>
        ///     The temperature values.
        /// </value>
        public static string TempValues => Tag.TempValues;

        /// <summary>
        ///     Gets the minimum Fan level identifier.
        /// </summary>
        /// <value>
        ///     The minimum Fan level.
        /// </value>
        public static string FanMinLevel => Tag.MinTemp;

        /// <summary>
        ///     Gets the Fan start level temperature identifier.
        /// </summary>
        /// <value>
        ///     The Fan start value.
        /// </value>
        public static string FanStartLevel => Tag.Start;

        /// <summary>
        ///     Gets the maximum Fan level temperature identifier.
        /// </summary>
        /// <value>
        ///     The maximum Fan temperature.
        /// </value>
        public static string FanMaxLevel => Tag.Max;

        /// <summary>
        /// Gets resistance start tempearture.
        /// </summary>
        /// <value>
        /// The resulting value.
        /// </value>
        public static string RFanStartTemperature => Tag.Start + @"_" + Tag.R;

        /// <summary>
        /// Gets resistance maximum tempearture.
        /// </summary>
        /// <value>
        /// The resulting value.
        /// </value>
        public static string RFanMaxTemperature => Tag.Max + @"_" + Tag.R;
    }
}
