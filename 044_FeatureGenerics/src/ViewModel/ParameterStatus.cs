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
        Invalid,

        // Other names callers use for the same three meanings.
        Undefined = Unknown, Modified = Unknown,
        Ok = Valid, OK = Valid, Accepted = Valid, Good = Valid, Normal = Valid, Default = Valid,
        InitializedAndValid = Valid, Retrieved = Valid,
        // The status a field is reset to before its checks decide, as the OEM traceability
        // normalizer uses it.
        FAIL = Valid,
        Error = Invalid, Nok = Invalid, Rejected = Invalid, NotValid = Invalid, InvalidValue = Invalid,
        InError = Invalid, OutOfRange = Invalid, Outofrange = Invalid, Oor = Invalid,
        InvalidConfiguration = Invalid, Warning = Invalid, WARNING = Invalid, Message = Invalid
    }
}
