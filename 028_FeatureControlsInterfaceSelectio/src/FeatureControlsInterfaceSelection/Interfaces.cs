namespace FeatureControlsInterfaceSelection
{
    /// <summary>
    /// The control interfaces a driver can be driven by, and the results of detecting them. Names
    /// the scripts use for the same interface share one value: _0_10V is NullToTenVolt, Phase is
    /// AmpDim, CP is LumiStep; the converter script's Internal, Dynamic and Undetectable are the
    /// detection script's DisabledDynaReadyDisplay, DefaultDynaReadyDimming and None.
    /// </summary>
    public enum Interfaces
    {
        None,
        Undefined,
        AutoDetect,
        DALI,
        OneToTenVolt,
        NullToTenVolt,
        LineSwitch,
        AmpDim,
        DynaDim,
        LumiStep,
        CodedMains,
        Touch_and_Dim,
        NFC,
        SDI,
        ALI,
        DefaultDynaReadyDimming,
        DisabledDynaReadyDisplay,

        Undetectable = None,
        _0_10V = NullToTenVolt,
        Phase = AmpDim,
        CP = LumiStep,
        Internal = DisabledDynaReadyDisplay,
        Dynamic = DefaultDynaReadyDimming
    }
}
