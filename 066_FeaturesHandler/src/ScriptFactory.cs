/*
 * Maps a script id to a new feature script by comparing the id with the ScriptId of one or more
 * script types and constructing the first match with the given communication manager. Methods that
 * take fullFunctionality pass it straight to the script's constructor. Every method returns null
 * when no id matches, so callers must check the result. The class holds no state, so calls may
 * come in any order.
 */
using CommLayer;
using FeatureGenerics.Interfaces;

/// <summary>
/// Creates the feature script that belongs to a script id, or null if the id is not known.
/// </summary>
internal static class ScriptFactory {
    /// <summary>
    /// String == compares ordinally and case-sensitively, so an id differing only in case returns
    /// null.
    /// </summary>
    internal static ActiLumeGeneralScript CreateFunctionalScript (string scriptId, ICommunicationManager commManager, bool fullFunctionality) {
        if (scriptId == ActiLumeGeneralScript.ScriptId) {
            return new ActiLumeGeneralScript (commManager, fullFunctionality);
        }
        return null;
    }

    internal static ActiLumeModeFeature CreateFunctionalScriptB (string scriptId, ICommunicationManager commManager, bool fullFunctionality) {
        if (scriptId == ActiLumeModeFeature.ScriptId) {
            return new ActiLumeModeFeature (commManager, fullFunctionality);
        }
        return null;
    }

    internal static ActiLumeSceneFeature CreateFunctionalScriptC (string scriptId, ICommunicationManager commManager, bool fullFunctionality) {
        if (scriptId == ActiLumeSceneFeature.ScriptId) {
            return new ActiLumeSceneFeature (commManager, fullFunctionality);
        }
        return null;
    }

    internal static ActiLumeWirelessGeneralFeatureScript CreateScript (string scriptId, ICommunicationManager commManager) {
        if (scriptId == ActiLumeWirelessGeneralFeatureScript.ScriptId) {
            return new ActiLumeWirelessGeneralFeatureScript (commManager);
        }
        return null;
    }

    /// <summary>
    /// The return type is ActiLumeWirelessModeFeature, so ActiLumeWirelessModeScript must be
    /// assignable to it for this method to compile.
    /// </summary>
    internal static ActiLumeWirelessModeFeature CreateScriptB (string scriptId, ICommunicationManager commManager) {
        if (scriptId == ActiLumeWirelessModeFeature.ScriptId) {
            return new ActiLumeWirelessModeFeature (commManager);
        }
        // Checked only after the first id fails; if both types ever shared an id,
        // ActiLumeWirelessModeFeature would always win.
        if (scriptId == ActiLumeWirelessModeScript.ScriptId) {
            return new ActiLumeWirelessModeScript (commManager);
        }
        return null;
    }

    internal static ActiLumeWiredFeature CreateScriptC (string scriptId, ICommunicationManager commManager) {
        if (scriptId == ActiLumeWiredFeature.ScriptId) {
            return new ActiLumeWiredFeature (commManager);
        }
        return null;
    }

    internal static ActiLumeWiredModeFeature CreateFunctionalScriptD (string scriptId, ICommunicationManager commManager, bool fullFunctionality) {
        if (scriptId == ActiLumeWiredModeFeature.ScriptId) {
            return new ActiLumeWiredModeFeature (commManager, fullFunctionality);
        }
        return null;
    }

    internal static ActiLumeWiredSceneScript CreateFunctionalScriptE (string scriptId, ICommunicationManager commManager, bool fullFunctionality) {
        if (scriptId == ActiLumeWiredSceneScript.ScriptId) {
            return new ActiLumeWiredSceneScript (commManager, fullFunctionality);
        }
        return null;
    }

    /// <summary>
    /// Five ids are tested in order and the first match returns; the shared return type is only the
    /// IFeatureScript interface, so callers must cast for type-specific members.
    /// </summary>
    internal static IFeatureScript CreateScriptD (string scriptId, ICommunicationManager commManager) {
        if (scriptId == EnergyConsumedFeature.ScriptId) {
            return new EnergyConsumedFeature (commManager);
        }
        if (scriptId == ActualPowerConsumptionFeature.ScriptId) {
            return new ActualPowerConsumptionFeature (commManager);
        }
        if (scriptId == ActualPowerConsumptionVariant.ScriptId) {
            return new ActualPowerConsumptionVariant (commManager);
        }
        if (scriptId == UnitOfEnergyFeature.ScriptId) {
            return new UnitOfEnergyFeature (commManager);
        }
        if (scriptId == EnergyMeterValuesFeature.ScriptId) {
            return new EnergyMeterValuesFeature (commManager);
        }
        return null;
    }

    /// <summary>
    /// LuminaireNameFeature is the only script this method can create; any other id, including
    /// another luminaire feature's, yields null.
    /// </summary>
    internal static LuminaireFeatureBase CreateScriptE (string scriptId, ICommunicationManager commManager) {
        if (scriptId == LuminaireNameFeature.ScriptId) {
            return new LuminaireNameFeature (commManager);
        }
        return null;
    }

    /// <summary>
    /// Named id rather than scriptId but used the same way; DimmingConfigFeature is returned as its
    /// MtpOutdoorFeature base type.
    /// </summary>
    internal static MtpOutdoorFeature CreateScriptF (string id, ICommunicationManager commManager) {
        if (id == DimmingConfigFeature.ScriptId) {
            return new DimmingConfigFeature (commManager);
        }
        return null;
    }

    /// <summary>
    /// Same pattern: MtpLiteFeature is created only for its own ScriptId and returned as
    /// MtpLiteScriptBase, otherwise null.
    /// </summary>
    internal static MtpLiteScriptBase CreateScriptG (string id, ICommunicationManager commManager) {
        if (id == MtpLiteFeature.ScriptId) {
            return new MtpLiteFeature (commManager);
        }
        return null;
    }
}
