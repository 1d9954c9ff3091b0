namespace FeatureGenerics.ViewModel
{
    public abstract partial class Parameter
    {
        /// <summary>
        /// Keys under which feature view models hold their parameters.
        /// </summary>
        public static class FeatureParameter
        {
            public const string DriverAddressingDmxAddress = nameof(DriverAddressingDmxAddress);
            public const string DriverAddressingGroupAddress = nameof(DriverAddressingGroupAddress);
            public const string DriverAddressingGroupSize = nameof(DriverAddressingGroupSize);
            public const string DriverAddressingPersonality = nameof(DriverAddressingPersonality);
        }
    }
}
