using FeatureGenerics;

namespace FeatureOccupancyDaylight
{
    internal static class Messages
    {
        internal static string OccupancyDaylightInvalidCastErrorMessage =>
            string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, nameof(OccupancyDaylightViewModelData));
    }
}
