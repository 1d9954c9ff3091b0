namespace FeatureCctMultiChannel
{
    /// <summary>
    /// Defines the names for identifying parameters in the data dictionary.
    /// </summary>
    public static class CctMultiChannelParameters
    {
        #region Public Properties

        /// <summary>
        /// Gets the name of Cct low limit parameter.
        /// </summary>
        public static string MinCctValue
        {
            get
            {
                // These names are the keys used to find parameters in the data dictionary, so
                // renaming a value breaks lookups. Note the upper-case "CCT" in the limit and
                // input names.
                return "MinCCTValue";
            }
        }

        /// <summary>
        /// Gets the name of Cct high limit parameter.
        /// </summary>
        public static string MaxCctValue
        {
            get
            {
                return "MaxCCTValue";
            }
        }

        /// <summary>
        /// Gets the name of Cct input parameter.
        /// </summary>
        public static string CctValue
        {
            get
            {
                return "CCTValue";
            }
        }

        /// <summary>
        /// Gets the name of Warm efficacy parameter.
        /// </summary>
        public static string WarmEfficacy
        {
            get
            {
                return "WarmEfficacy";
            }
        }

        /// <summary>
        /// Gets the name of Cold efficacy parameter.
        /// </summary>
        public static string ColdEfficacy
        {
            get
            {
                return "ColdEfficacy";
            }
        }

        /// <summary>
        /// Gets the name of Cct Curve parameter.
        /// </summary>
        public static string CctCurves
        {
            get
            {
                return "CctCurves";
            }
        }

        /// <summary>
        /// Gets the name of Cct Curve Value parameter.
        /// </summary>
        public static string CctCurveValue
        {
            get
            {
                // Used as the dictionary key inside CctCurves, so it must stay distinct from
                // WarmPercentage and ColdPercentage.
                return "CctCurveValue";
            }
        }

        /// <summary>
        /// Gets the name of warm channel percentage parameter.
        /// </summary>
        public static string WarmPercentage
        {
            get
            {
                return "WarmPercentage";
            }
        }

        /// <summary>
        /// Gets the name of cold channel percentage parameter.
        /// </summary>
        public static string ColdPercentage
        {
            get
            {
                return "ColdPercentage";
            }
        }

        /// <summary>
        /// Gets the name of number of active curves parameter.
        /// </summary>
        public static string NumberOfActiveCurves
        {
            get
            {
                return "NumberOfActiveCurves";
            }
        }

        #endregion // Public Properties       
    }
}
