/*
 * Picks an OwpScript from the feature version, then on Initialize asks the node whether the OWP
 * feature is enabled and, only if so, reads its password. Control runs as a two-step chain on the
 * script's FeatureReceived event: OwpFeatureReceived handles the enabled reply and hands over to
 * OwpPasswordRead before requesting the password. Each handler unsubscribes itself on entry, so
 * each runs at most once per Initialize. Callers learn the outcome only through PasswordReceived.
 */
using System;
using System.Collections.Generic;
using FeatureGenerics.Scripts;
using FeatureOwp;
using FeaturesHandler;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using System.Linq;
using Security;
using SecurityInterface;
using Utility;

internal class OwpFeatureHandler {
    private readonly OwpScript _owpScript;
    private NetworkNode _node;

    private List<IFeatureInfo> _featureInfos;

    private readonly string _passwordFeatureName = FeatureSet.Owp.Password;
    /// <summary>
    /// Column read from the enabled reply; Initialize switches it to EnabledFeatures for the V2 to
    /// V5 scripts, and its value selects bool or list parsing in OwpFeatureReceived.
    /// </summary>
    private string _enabledName = FeatureSet.Owp.Enabled;
    public OwpFeatureHandler(ICommunicationManager commManager, int featureVersion) {
        var owpFeature = new FeatureOwp.FeatureOwp();
        // FeatureOwp offers no script for versions 5, 6, 8, 9 and above 9, so _owpScript stays
        // null and Initialize then throws; versions 3 and below use the base feature id.
        if (featureVersion > 3) {
            // Versions 4, 7, 8 and 9 each load a named script; 5, 6 and above 9 return with
            // _owpScript left null.
            if (featureVersion == 7)
            {
                _owpScript = (OwpScript)owpFeature.GetScript("OwpEnumerationScript", commManager);
                return;
            }

            if (featureVersion == 4)
            {
                _owpScript = (OwpScript)owpFeature.GetScript("OwpDimScript", commManager);
                return;
            }

            if (featureVersion == 8)
            {
                _owpScript = (OwpScript)owpFeature.GetScript("owpV6", commManager);
                return;
            }

            if (featureVersion == 9)
            {
                _owpScript = (OwpScript)owpFeature.GetScript("owpV7", commManager);
                return;
            }
            return;
        }
        _owpScript = (OwpScript)owpFeature.GetScript(FeatureSet.Owp.FeatureId, commManager);
    }
    public event EventHandler<OwpEventArgs> PasswordReceived;
    public void Initialize(NetworkNode node, List<IFeatureInfo> featureInfos) {
        _node= node;
        _featureInfos = featureInfos;
        // Subscribed before any read is sent so the reply cannot arrive unheard; if no type below
        // matches, no read is sent here.
        _owpScript.FeatureReceived += OwpFeatureReceived;
        // Types are tested from V5 down to V1 and the first match picks the read.
        var owpScriptV5 = _owpScript as OwpScriptV5;
        if (owpScriptV5 != null) {
            _enabledName = FeatureSet.Owp.EnabledFeatures;
            owpScriptV5.ReadEnabledFeatures(_node);
        } else {
            var owpScriptV4 = _owpScript as OwpScriptV4;
            if (owpScriptV4 != null) {
                _enabledName = FeatureSet.Owp.EnabledFeatures;
                owpScriptV4.ReadEnabledFeatures(_node);
            } else {
                var owpScriptV3 = _owpScript as OwpScriptV3;
                if (owpScriptV3 != null)
                {
                    _enabledName = FeatureSet.Owp.EnabledFeatures;
                    owpScriptV3.ReadEnabledFeatures(_node);
                } else if (_owpScript is OwpScriptV2 owpScriptV2)
                {
                    _enabledName = FeatureSet.Owp.EnabledFeatures;
                    owpScriptV2.ReadEnabledFeatures(_node);
                }
                else {
                    if (_owpScript is OwpScriptV1 owpScriptV1)
                    {
                        _enabledName = FeatureSet.Owp.Enabled;
                        owpScriptV1.ReadEnabled(_node);
                    }
                }
            }
        }
    }

    private void OwpFeatureReceived(object sender, FeatureEventArgs featureEventArgs) {
        // Unsubscribing first keeps the later password reply from re-entering this handler.
        _owpScript.FeatureReceived -= OwpFeatureReceived;
        var result = _owpScript.GetData(_enabledName);
        // With no data, PasswordReceived is never raised for this Initialize.
        if (result == null)
            return;
        bool featureEnabled;
        if (_enabledName == FeatureSet.Owp.Enabled)
            featureEnabled = (bool)result.Rows[0][_enabledName];
        else if (_enabledName == FeatureSet.Owp.EnabledFeatures) {
            var enabledFeatures = (List<string>) result.Rows[0][_enabledName];
            // True when any listed id equals a selected info's FeatureId, or when any selected
            // info is the base OWP feature; e.g. list ["X"] with a selected "X" gives true, while
            // an empty list gives false.
            featureEnabled = enabledFeatures.Any(feature =>
                _featureInfos.Any(inInfo => inInfo.Selected && (feature.Equals(inInfo.Feature.FeatureId) || inInfo.Feature.FeatureId == FeatureSet.Owp.FeatureId)));
        } else
            featureEnabled = false;

        if (!featureEnabled) {
            PasswordReceived?.Invoke(this, new OwpEventArgs(featureEventArgs.Result, false));
            return;
        }
        
        // Hooked before ReadPassword so the password reply reaches OwpPasswordRead.
        _owpScript.FeatureReceived += OwpPasswordRead;
        _owpScript.ReadPassword(_node);
    }

    private void OwpPasswordRead(object sender, FeatureEventArgs featureEventArgs) {
        _owpScript.FeatureReceived -= OwpPasswordRead;
        EmitPasswordReadEvent(featureEventArgs.Result);
    }

    private void EmitPasswordReadEvent(bool success) {
        byte[] passwordData = null;
        // The password cell's text is parsed as a uint and turned into four bytes in the
        // platform's byte order, e.g. "258" gives 02 01 00 00 on little-endian; on failure the
        // data stays null.
        if (success)
            passwordData = BitConverter.GetBytes(uint.Parse(_owpScript.GetData(_passwordFeatureName).Rows[0][_passwordFeatureName].ToString()));
			// PasswordEnabled is true here because this path runs only after the enabled check
			// passed.
			PasswordReceived?.Invoke(this, new OwpEventArgs(success, true, passwordData));
    }
}
