namespace FeatureGenerics.ViewModel
{
    /// <summary>
    /// Enumeration to hold ParameterStatus
    /// </summary>
    public enum ParameterStatus
    {
        /// <summary>
        /// Parameter is currently not known, wasn't read/written or was invalidated.
        /// </summary>
        Unknown,
        /// <summary>
        /// Parameter is valid, it was read behind an input device or was written once
        /// </summary>
        Valid,
        /// <summary>
        /// Parameter is invalid, informs you that a write was not successful.
        /// </summary>
        Invalid
    }
}
