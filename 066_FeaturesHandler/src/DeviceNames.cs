/// <summary>
/// The device models the interface lookup knows, each as name and version joined by
/// <see cref="Constants.Divider"/>. The models' names are not in the source, so each entry is its
/// own member name.
/// </summary>
internal static class DeviceNames
{
    internal const string ActiLumeModeDaliZentevikPc = nameof(ActiLumeModeDaliZentevikPc);
    internal const string ActiLumeModeDaliZentevikPwm = nameof(ActiLumeModeDaliZentevikPwm);
    internal const string ActiLumeModeDaliTridonicPc = nameof(ActiLumeModeDaliTridonicPc);
    internal const string ActiLumeModeDaliTridonicPwm = nameof(ActiLumeModeDaliTridonicPwm);
    internal const string ActiLumeModeDaliZumtoblPc = nameof(ActiLumeModeDaliZumtoblPc);
    internal const string ActiLumeModeDaliZumtoblPwm = nameof(ActiLumeModeDaliZumtoblPwm);
    internal const string ActiLumeModeCasambiPc = nameof(ActiLumeModeCasambiPc);
    internal const string ActiLumeModeCasambiPwm = nameof(ActiLumeModeCasambiPwm);
    internal const string ActiLugModeDaliZentevikPc = nameof(ActiLugModeDaliZentevikPc);
    internal const string ActiLugModeDaliZentevikPwm = nameof(ActiLugModeDaliZentevikPwm);
    internal const string ActiLugModeDaliTridonicPc = nameof(ActiLugModeDaliTridonicPc);
    internal const string ActiLugModeDaliTridonicPwm = nameof(ActiLugModeDaliTridonicPwm);
    internal const string ActiLugModeDaliZumtoblPc = nameof(ActiLugModeDaliZumtoblPc);
    internal const string ActiLugModeDaliZumtoblPwm = nameof(ActiLugModeDaliZumtoblPwm);
    internal const string ActiLugModeCasambiPc = nameof(ActiLugModeCasambiPc);
    internal const string ActiLugModeCasambiPwm = nameof(ActiLugModeCasambiPwm);
    internal const string SpdAnyWithOvolAlgo = nameof(SpdAnyWithOvolAlgo);
    internal const string SpdAnyWithoutOvolAlgo = nameof(SpdAnyWithoutOvolAlgo);
    internal const string EldoLC5S40P120 = nameof(EldoLC5S40P120);
    internal const string EldoLCDA30S170V280100240 = nameof(EldoLCDA30S170V280100240);
    internal const string EldoLspD30S170P350 = nameof(EldoLspD30S170P350);
    internal const string EldoLspDA1S40P350 = nameof(EldoLspDA1S40P350);
    internal const string EldoLspDA1S100P100 = nameof(EldoLspDA1S100P100);
    internal const string EldoLspDC1S25P100 = nameof(EldoLspDC1S25P100);
    internal const string TridonicSnapInLcMD12V = nameof(TridonicSnapInLcMD12V);
    internal const string TridonicSnapInLcI113V300 = nameof(TridonicSnapInLcI113V300);
    internal const string TridonicSnapInLcPDC1S220V350 = nameof(TridonicSnapInLcPDC1S220V350);
    internal const string DynadimmerEldoLspCM27S530 = nameof(DynadimmerEldoLspCM27S530);
    internal const string DynadimmerEldoLspCM33S530 = nameof(DynadimmerEldoLspCM33S530);
    internal const string DynadimmerEldoLspCM55S530 = nameof(DynadimmerEldoLspCM55S530);
    internal const string DynadimmerEldoLspCM73S530 = nameof(DynadimmerEldoLspCM73S530);
    internal const string ActiLumeModeDynadimmerPc = nameof(ActiLumeModeDynadimmerPc);
    internal const string ActiLumeModeDynadimmerPwm = nameof(ActiLumeModeDynadimmerPwm);
    internal const string WielandGstcCC8DSRClass1 = nameof(WielandGstcCC8DSRClass1);
    internal const string WielandGstcCC8DSRClass2 = nameof(WielandGstcCC8DSRClass2);
    internal const string EldoLspDAlphaS40P350 = nameof(EldoLspDAlphaS40P350);
    internal const string EldoLspDAlphaS100P100 = nameof(EldoLspDAlphaS100P100);
    internal const string EldoLspDAlphaS100P175 = nameof(EldoLspDAlphaS100P175);
    internal const string EldoLspDAlphaOcto = nameof(EldoLspDAlphaOcto);
    internal const string ActiLumeModeDaliAmpDimPc = nameof(ActiLumeModeDaliAmpDimPc);
    internal const string ActiLumeModeDaliAmpDimPwm = nameof(ActiLumeModeDaliAmpDimPwm);
    internal const string ActiLugModeDaliAmpDimPc = nameof(ActiLugModeDaliAmpDimPc);
    internal const string ActiLugModeDaliAmpDimPwm = nameof(ActiLugModeDaliAmpDimPwm);
    internal const string WielandGexiaLC33S530 = nameof(WielandGexiaLC33S530);
    internal const string WielandGexiaLC55S530P150 = nameof(WielandGexiaLC55S530P150);
    internal const string WielandGexiaLF33S530 = nameof(WielandGexiaLF33S530);
    internal const string WielandGexiaLF55S530 = nameof(WielandGexiaLF55S530);
    internal const string EldoArcMDimS60 = nameof(EldoArcMDimS60);
    internal const string ZentevikOptiDrive15068 = nameof(ZentevikOptiDrive15068);
    internal const string ZentevikOptiDrive15129 = nameof(ZentevikOptiDrive15129);
    internal const string ZentevikOptiDrive15094 = nameof(ZentevikOptiDrive15094);
}
