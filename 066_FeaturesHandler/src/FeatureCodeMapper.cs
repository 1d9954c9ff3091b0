/*
 * Turns a feature identifier string into the matching nullable Feature2 value, or null when no
 * identifier matches. The single method compares the input against the FeatureId of one
 * Utility.FeatureSet entry after another. The first equal entry decides the result, so the order
 * of the branches matters. Most identifiers map one to one, but a few groups of identifiers fold
 * into one shared Feature2 value. The mapper keeps no state, so it can be called in any order and
 * from any caller.
 */
using FeaturesHandler;

/// <summary>
/// Holds no fields, so each call depends only on its argument and the FeatureSet identifiers it
/// reads.
/// </summary>
internal static class FeatureCodeMapper
{
    /// <summary>
    /// Gets its result from an if/else-if chain of == tests that run top to bottom, returning at
    /// the first hit. If featureName is a string and FeatureId is a string, == is an ordinal,
    /// case-sensitive comparison, so "cct" does not match a "Cct" identifier. A null featureName
    /// does not throw on these comparisons. It matches only a FeatureId that is itself null, and
    /// otherwise reaches the final null return. When adding a feature, insert a branch and a
    /// Feature2 member together; otherwise its identifier falls through to null.
    /// </summary>
    internal static Feature2? MapFeatureCode(string featureName)
    {
        // Because the chain stops at the first equal FeatureId, any identifier shared by two
        // FeatureSet entries would always resolve through the earlier branch. The later branch
        // would never be reached for it.
        if (featureName == Utility.FeatureSet.ActiLumeGeneral.FeatureId)
        {
            return Feature2.ActiLumeGeneral;
        }
        else if (featureName == Utility.FeatureSet.ActiLumeMode.FeatureId)
        {
            // The ActiLume general, mode and scene identifiers, and their wireless and wired
            // variants, each get their own Feature2 value; none of them are merged.
            return Feature2.ActiLumeMode;
        }
        else if (featureName == Utility.FeatureSet.ActiLumeScene.FeatureId)
        {
            return Feature2.ActiLumeScene;
        }
        else if (featureName == Utility.FeatureSet.ActiLumeWirelessGeneral.FeatureId)
        {
            return Feature2.ActiLumeWirelessGeneral;
        }
        else if (featureName == Utility.FeatureSet.ActiLumeWirelessMode.FeatureId)
        {
            return Feature2.ActiLumeWirelessMode;
        }
        else if (featureName == Utility.FeatureSet.ActiLumeWiredGeneral.FeatureId)
        {
            return Feature2.ActiLumeWiredGeneral;
        }
        else if (featureName == Utility.FeatureSet.ActiLumeWiredMode.FeatureId)
        {
            return Feature2.ActiLumeWiredMode;
        }
        else if (featureName == Utility.FeatureSet.ActiLumeWiredScene.FeatureId)
        {
            return Feature2.ActiLumeWiredScene;
        }
        else if (featureName == Utility.FeatureSet.ActiveCooling.FeatureId)
        {
            return Feature2.ActiveCooling;
        }
        else if (featureName == Utility.FeatureSet.Alo.FeatureId)
        {
            // Alo and AloMin, further down, are separate branches with separate results, so an
            // AloMin identifier never yields Alo.
            return Feature2.Alo;
        }
        else if (featureName == Utility.FeatureSet.Lanralin.FeatureId)
        {
            return Feature2.Lanralin;
        }
        else if (featureName == Utility.FeatureSet.LanralinMultiChannel.FeatureId)
        {
            // The multi-channel variant has its own kind and is not merged with Lanralin.
            // CctMultiChannel and CloMultiChannel follow the same pattern.
            return Feature2.LanralinMultiChannel;
        }
        else if (featureName == Utility.FeatureSet.AloMin.FeatureId)
        {
            return Feature2.AloMin;
        }
        else if (featureName == Utility.FeatureSet.AmpDim.FeatureId ||
                 featureName == Utility.FeatureSet.AmpDimLed.FeatureId)
        {
            // Either AmpDim or AmpDimLed yields AmpDim. Once mapped, a caller can no longer tell
            // which of the two identifiers came in.
            return Feature2.AmpDim;
        }
        else if (featureName == Utility.FeatureSet.BurnIn.FeatureId)
        {
            return Feature2.BurnIn;
        }
        else if (featureName == Utility.FeatureSet.Cct.FeatureId)
        {
            return Feature2.Cct;
        }
        else if (featureName == Utility.FeatureSet.CctMultiChannel.FeatureId)
        {
            return Feature2.CctMultiChannel;
        }
        else if (featureName == Utility.FeatureSet.Clo.FeatureId ||
                 featureName == Utility.FeatureSet.CloHid.FeatureId)
        {
            // CloHid folds into Clo. CloLite and CloMultiChannel keep their own values in separate
            // branches.
            return Feature2.Clo;
        }
        else if (featureName == Utility.FeatureSet.CloMultiChannel.FeatureId)
        {
            return Feature2.CloMultiChannel;
        }
        else if (featureName == Utility.FeatureSet.CloLite.FeatureId)
        {
            return Feature2.CloLite;
        }
        else if (featureName == Utility.FeatureSet.CodedLight.FeatureId)
        {
            return Feature2.CodedLight;
        }
        else if (featureName == Utility.FeatureSet.CodedLightInjector.FeatureId)
        {
            // The CodedLight identifiers (base, injector, PWM and randomize) each map to a
            // distinct Feature2 value, as do CodedMains and its receiver.
            return Feature2.CodedLightInjector;
        }
        else if (featureName == Utility.FeatureSet.CodedLightPwm.FeatureId)
        {
            return Feature2.CodedLightPwm;
        }
        else if (featureName == Utility.FeatureSet.CodedLightRandomize.FeatureId)
        {
            return Feature2.CodedLightRandomize;
        }
        else if (featureName == Utility.FeatureSet.CodedMains.FeatureId)
        {
            return Feature2.CodedMains;
        }
        else if (featureName == Utility.FeatureSet.CodedMainsReceiver.FeatureId)
        {
            return Feature2.CodedMainsReceiver;
        }
        else if (featureName == Utility.FeatureSet.ComBox.FeatureId)
        {
            return Feature2.ComBox;
        }
        else if (featureName == Utility.FeatureSet.ComBoxReadOnly.FeatureId)
        {
            // The read-only ComBox identifier is not folded into ComBox, so callers can treat the
            // two differently.
            return Feature2.ComBoxReadOnly;
        }
        else if (featureName == Utility.FeatureSet.CorridorMode.FeatureId)
        {
            return Feature2.CorridorMode;
        }
        else if (featureName == Utility.FeatureSet.Dali102.FeatureId)
        {
            return Feature2.Dali102;
        }
        else if (featureName == Utility.FeatureSet.Dali202.FeatureId)
        {
            return Feature2.Dali202;
        }
        else if (featureName == Utility.FeatureSet.DaliPowerSupply.FeatureId)
        {
            return Feature2.DaliPowerSupply;
        }
        else if (featureName == Utility.FeatureSet.DeviceInfo.FeatureId)
        {
            return Feature2.DeviceInfo;
        }
        else if (featureName == Utility.FeatureSet.DiagnosticsEmergency.FeatureId)
        {
            return Feature2.DiagnosticsEmergency;
        }
        else if (featureName == Utility.FeatureSet.DiagnosticsLed.FeatureId ||
                 featureName == Utility.FeatureSet.Diagnostics.FeatureId)
        {
            // The general Diagnostics identifier maps to DiagnosticsLed. DiagnosticsEmergency and
            // DiagnosticsMotorController keep their own branches.
            return Feature2.DiagnosticsLed;
        }
        else if (featureName == Utility.FeatureSet.DiagnosticsMotorController.FeatureId)
        {
            return Feature2.DiagnosticsMotorController;
        }
        else if (featureName == Utility.FeatureSet.DloDls.FeatureId)
        {
            return Feature2.DloDls;
        }
        else if (featureName == Utility.FeatureSet.DriverAddressing.FeatureId)
        {
            return Feature2.DriverAddressing;
        }
        else if (featureName == Utility.FeatureSet.DriverTemperatureProtection.FeatureId)
        {
            return Feature2.DriverTemperatureProtection;
        }
        else if (featureName == Utility.FeatureSet.DwellTime.FeatureId)
        {
            return Feature2.DwellTime;
        }
        else if (featureName == Utility.FeatureSet.Dynadim.FeatureId ||
                 featureName == Utility.FeatureSet.DynadimLed.FeatureId)
        {
            // The result name differs from both input names: Dynadim and DynadimLed both yield
            // Feature2.Dynadimmer.
            return Feature2.Dynadimmer;
        }
        else if (featureName == Utility.FeatureSet.CalmeVio.FeatureId)
        {
            return Feature2.CalmeVio;
        }
        else if (featureName == Utility.FeatureSet.Emergency.FeatureId)
        {
            return Feature2.Emergency;
        }
        else if (featureName == Utility.FeatureSet.EnergyMeter.FeatureId)
        {
            return Feature2.EnergyMeter;
        }
        else if (featureName == Utility.FeatureSet.Eol.FeatureId)
        {
            return Feature2.Eol;
        }
        else if (featureName == Utility.FeatureSet.Fcc.FeatureId)
        {
            return Feature2.Fcc;
        }
        else if (featureName == Utility.FeatureSet.FieldTaskTuning.FeatureId)
        {
            return Feature2.FieldTaskTuning;
        }
        else if (featureName == Utility.FeatureSet.FttOsdh.FeatureId)
        {
            return Feature2.FttOsdh;
        }
        else if (featureName == Utility.FeatureSet.InterfaceSelection.FeatureId ||
                 featureName == Utility.FeatureSet.ControlsInterfaceSelection.FeatureId)
        {
            // InterfaceSelection and ControlsInterfaceSelection both yield
            // ControlsInterfaceSelection, the name of the second identifier.
            return Feature2.ControlsInterfaceSelection;
        }
        else if (featureName == Utility.FeatureSet.GenericLampSelection.FeatureId ||
                 featureName == Utility.FeatureSet.LampSelection.FeatureId)
        {
            // GenericLampSelection and LampSelection both yield LampSelection. LumenSelection,
            // further down, stays separate.
            return Feature2.LampSelection;
        }
        else if (featureName == Utility.FeatureSet.Lcu2070.FeatureId)
        {
            return Feature2.Lcu2070;
        }
        else if (featureName == Utility.FeatureSet.Lcu2071.FeatureId)
        {
            return Feature2.Lcu2071;
        }
        else if (featureName == Utility.FeatureSet.LineSwitch.FeatureId)
        {
            return Feature2.LineSwitch;
        }
        else if (featureName == Utility.FeatureSet.Lsi.FeatureId)
        {
            return Feature2.Lsi;
        }
        else if (featureName == Utility.FeatureSet.LumenSelection.FeatureId)
        {
            return Feature2.LumenSelection;
        }
        else if (featureName == Utility.FeatureSet.Lpt.FeatureId)
        {
            return Feature2.Lpt;
        }
        else if (featureName == Utility.FeatureSet.LumiStep.FeatureId)
        {
            return Feature2.LumiStep;
        }
        else if (featureName == Utility.FeatureSet.MinDimLevel.FeatureId)
        {
            return Feature2.MinDimLevel;
        }
        else if (featureName == Utility.FeatureSet.MinDimLevelOneToTenVolt.FeatureId)
        {
            // The one-to-ten-volt minimum dim level has its own value and is not treated as
            // MinDimLevel.
            return Feature2.MinDimLevelOneToTenVolt;
        }
        else if (featureName == Utility.FeatureSet.MotorControl.FeatureId)
        {
            return Feature2.MotorControl;
        }
        else if (featureName == Utility.FeatureSet.MtpIndoor.FeatureId ||
                 featureName == Utility.FeatureSet.MtpOutdoor.FeatureId ||
                 featureName == Utility.FeatureSet.MtpLite.FeatureId)
        {
            // Three identifiers share this branch. For example, an input equal to MtpOutdoor's
            // FeatureId returns MtpIndoor, exactly as MtpIndoor's and MtpLite's identifiers do.
            return Feature2.MtpIndoor;
        }
        else if (featureName == Utility.FeatureSet.NtcOnLedSet.FeatureId)
        {
            return Feature2.NtcOnLedSet;
        }
        else if (featureName == Utility.FeatureSet.OccupancyDaylight.FeatureId)
        {
            return Feature2.OccupancyDaylight;
        }
        else if (featureName == Utility.FeatureSet.OemTraceability.FeatureId)
        {
            return Feature2.OemTraceability;
        }
        else if (featureName == Utility.FeatureSet.OsGlb.FeatureId)
        {
            return Feature2.OsGlb;
        }
        else if (featureName == Utility.FeatureSet.Owp.FeatureId)
        {
            return Feature2.Owp;
        }
        else if (featureName == Utility.FeatureSet.PowerBox.FeatureId)
        {
            return Feature2.PowerBox;
        }
        else if (featureName == Utility.FeatureSet.QuickLampStart.FeatureId)
        {
            return Feature2.QuickLampStart;
        }
        else if (featureName == Utility.FeatureSet.ResetModulesValuesCommand.FeatureId)
        {
            return Feature2.ResetModulesValuesCommand;
        }
        else if (featureName == Utility.FeatureSet.SrBridgeLoadSpecification.FeatureId)
        {
            // The three SrBridge identifiers (load specification, relay switched output and ZTV
            // output) each map to their own value, as does SrPowerSupply after them.
            return Feature2.SrBridgeLoadSpecification;
        }
        else if (featureName == Utility.FeatureSet.SrBridgeRelaySwitchedOutput.FeatureId)
        {
            return Feature2.SrBridgeRelaySwitchedOutput;
        }
        else if (featureName == Utility.FeatureSet.SrBridgeZtvOutput.FeatureId)
        {
            return Feature2.SrBridgeZtvOutput;
        }
        else if (featureName == Utility.FeatureSet.SrPowerSupply.FeatureId)
        {
            return Feature2.SrPowerSupply;
        }
        else if (featureName == Utility.FeatureSet.StartUpFadeTime.FeatureId)
        {
            return Feature2.StartUpFadeTime;
        }
        else if (featureName == Utility.FeatureSet.StepDimming.FeatureId)
        {
            return Feature2.StepDimming;
        }
        else if (featureName == Utility.FeatureSet.SelfContainedEmergency.FeatureId)
        {
            return Feature2.SelfContainedEmergency;
        }
        else if (featureName == Utility.FeatureSet.TouchAndDim.FeatureId)
        {
            return Feature2.TouchAndDim;
        }
        else if (featureName == Utility.FeatureSet.WorkingHours.FeatureId)
        {
            // WorkingHours is the last mapped identifier. Anything not matched by here reaches the
            // null return below.
            return Feature2.WorkingHours;
        }
        else
        {
            // Null is the only result for an unrecognized identifier, and there is no exception or
            // default feature. Callers must check HasValue before using the result.
            return null;
        }
    }
}
