/*
 * These keys pass the same numbers to v.dq as LampSelectionFeatures for SelectedLamp,
 * AvailableLamps, LongName and ShortName. Only FeatureId differs: 2564 here against 2765 there.
 */
namespace Utility
{
    public class GenericLampSelectionFeatures : IFeatures
    {
        public string SelectedLamp { get { return v.dq(9310); } }
        public string AvailableLamps { get { return v.dq(9339); } }
        public string FeatureId { get { return v.dq(2564); } }
        public string LongName { get { return v.dq(2607); } }
        public string ShortName { get { return v.dq(2607); } }
    }
}
