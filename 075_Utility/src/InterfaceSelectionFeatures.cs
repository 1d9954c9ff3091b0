/*
 * Interface selection keys come from v.dq and are re-evaluated on each read.
 */
namespace Utility
{
    public class InterfaceSelectionFeatures : IFeatures
    {
        public string FeatureId { get { return v.dq(2616); } }
        public string SelectedInterface { get { return v.dq(12235); } }
        public string DaliDimmingCurve { get { return v.dq(11883); } }
        /// <summary>
        /// LongName and ShortName both pass 149, far below this class's other numbers.
        /// </summary>
        public string LongName { get { return v.dq(149); } }
        public string ShortName { get { return v.dq(149); } }
    }
}
