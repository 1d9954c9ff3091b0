namespace Utility
{
    /// <summary>
    /// Only FeatureId differs from GenericLampSelectionFeatures. The names and parameter keys are
    /// the same.
    /// </summary>
    public class LampSelectionFeatures : IFeatures
    {
        public string SelectedLamp { get { return v.dq(9310); } }
        public string AvailableLamps { get { return v.dq(9339); } }
        public string FeatureId { get { return v.dq(2765); } }
        public string LongName { get { return v.dq(2607); } }
        public string ShortName { get { return v.dq(2607); } }
        /// <summary>
        /// Columns of the lamp tables, named as the generic lamp selection script names them; the
        /// column names of the other script are the same columns.
        /// </summary>
        public string LampId { get { return "LampId"; } }
        public string LampType { get { return "LampName"; } }
        public string LampVersion { get { return "LampVersion"; } }
        public string LampNumberColumn { get { return LampId; } }
        public string LampTypeColumn { get { return LampType; } }
        public string LampVersionColumn { get { return LampVersion; } }
    }
}
