/*
 * Checks a device's password protection through a feature handler and maps the device's reply to a
 * protection status. VerifyPassword stores the expected bytes when asked to, builds a new
 * OwpFeatureHandler for the feature version, subscribes to its PasswordReceived event and starts
 * it. The reply arrives in WhenOwpMessageIsReceived, which compares the device's password data
 * with the stored bytes and reports the result through InvokePasswordVerified. The string overload
 * converts text to bytes and defers to the byte overload.
 */
using Utility;
using NetworkLayout;
using System;
using System.Collections.Generic;
using CapabilitiesModule;
using SecurityInterface;
using CommLayer;
using System.CodeDom.Compiler;
using Security;
using Security.Activity;
using ConversionWrapper;
using FeaturesHandler;
using System.Linq;
using System.Activities;
using CommLayerInterface;

internal class FeatureVersionStrategy : OwpStrategy
{
    private readonly List<IFeatureInfo> _featureInfos;

    /// <summary>
    /// Expected password bytes. They are replaced only when VerifyPassword is called with
    /// setPassword true, so otherwise they keep the value from an earlier call, or null.
    /// </summary>
    private byte[] _passwordToCheck;
    private OwpFeatureHandler _facade;

    public FeatureVersionStrategy(int featureVersion, List<IFeatureInfo> featureInfos)
    {
        FeatureVersion = featureVersion;
        _featureInfos = featureInfos;
    }

    protected int FeatureVersion
    {
        get;
        private set;
    }

    public override void VerifyPassword(byte[] password, ApplicationProfile profile, ICommunicationManager commManager, bool setPassword, NetworkNode node)
    {
        byte[] passwordData = password;

        // A null password becomes a new four-byte array, so the stored value is never null after a
        // call that sets it.
        if (password is null)
        {
            passwordData = new byte[4];
        }

        // The Service profile reports ProtectionEnabled at once and never contacts the device.
        if (profile == ApplicationProfile.Service)
        {
            InvokePasswordVerified(OemProtectionStatus.ProtectionEnabled, string.Empty);
            return;
        }

        if (setPassword)
        {
            _passwordToCheck = passwordData;
        }

        _facade = new OwpFeatureHandler(commManager, FeatureVersion);

        // Subscribing before Initialize means a reply raised during initialization is not missed.
        _facade.PasswordReceived += WhenOwpMessageIsReceived;
        _facade.Initialize(node, _featureInfos);
    }

    public override void VerifyPassword(string password, ApplicationProfile profile, ICommunicationManager commManager, bool setPassword, NetworkNode node)
    {
        // Null or empty text maps to null, which the byte overload turns into the four-byte array.
        VerifyPassword(
            string.IsNullOrEmpty(password) ? (byte[])null : ConversionDllWrapper.DeConvert(password), profile,
            commManager, setPassword, node);
    }

    public override void EndCommunication(ICommunicationManager commManager, DeviceLayerInterface.IDeviceLayer devLayer)
    {
    }

    private void WhenOwpMessageIsReceived(object sender, OwpEventArgs owpEventArgs)
    {
        // Unsubscribing first makes the handler react to one reply only.
        _facade.PasswordReceived -= WhenOwpMessageIsReceived;
        OemProtectionStatus status = OemProtectionStatus.ProtectionEnabled;
        string msg = string.Empty;

        // The checks run in order and the first match wins; if none match, the status stays
        // ProtectionEnabled. For example, device data {1,2}, stored {1,2} and protection enabled
        // give ProtectionEnabled, while stored {1,3} gives InvalidPassword with the mismatch
        // message. The null test on the stored bytes comes before SequenceEqual, which would throw
        // on a null argument.
        if (!owpEventArgs.Success)
        {
            status = OemProtectionStatus.NoProtection;
            msg = Strings.LocalizedMessage06;
        }
        else if (owpEventArgs.PasswordData != null && _passwordToCheck is null)
        {
            status = OemProtectionStatus.InvalidPassword;
            msg = Strings.LocalizedMessage07;
        }
        else if (owpEventArgs.PasswordData != null && !owpEventArgs.PasswordData.SequenceEqual(_passwordToCheck))
        {
            status = OemProtectionStatus.InvalidPassword;
            msg = Strings.LocalizedMessage09;
        }
        else if (!owpEventArgs.PasswordEnabled && _passwordToCheck != null)
        {
            status = OemProtectionStatus.ProtectionDisabled;
            msg = Strings.LocalizedMessage05;
        }

        InvokePasswordVerified(status, msg);
    }
}
