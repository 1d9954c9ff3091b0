/*
 * Logs into a device by setting a custom access level and reports the result through
 * InvokePasswordVerified. VerifyPassword picks the level id and password bytes from the profile,
 * falling back to a default password when none is given. It then subscribes to
 * AccessControl.AccessLevelSet and applies the level to the node. EndCommunication applies level
 * 12 with the default password on the selected device's node, and its completion is reported
 * through the same handler.
 */
using Utility;
using NetworkLayout;
using CapabilitiesModule;
using SecurityInterface;
using CommLayer;
using System.CodeDom.Compiler;
using Security;
using System.Activities;
using ConversionWrapper;
using Security.Activity;
using CommLayerInterface;
using DeviceLayerInterface;

internal class OwpAccessStrategy : OwpStrategy
{
    /// <summary>
    /// Level ids: 10 for Manufacturing logins, 12 applied when communication ends, and 255 the
    /// default for VerifyPassword.
    /// </summary>
    private const byte ZENTEVIK_ACCESS_LEVEL_ID = 10;
    private const byte OEM_ACCESS_LEVEL_ID = 12;
    private const byte NOT_LOGGED_IN_ACCESS_LEVEL_ID = 255;

    private static readonly byte[] _readManufacturerPassword = { (byte)'M', (byte)'F', (byte)'G', (byte)'_', (byte)'P', (byte)'W', (byte)'D' };

    /// <summary>
    /// Default password bytes, used when no password is supplied and when ending communication.
    /// </summary>
    private static readonly byte[] _notLoggedInPassword = { 
        (byte) 'D', 
        (byte) 'E', 
        (byte) 'F', 
        (byte) '_', 
        (byte) 'P', 
        (byte) 'W',
        (byte) 'D'
    };

    public override void VerifyPassword(byte[] password, ApplicationProfile profile, ICommunicationManager commManager, bool setPassword, NetworkNode node)
    {
        // Outside the Manufacturing profile, the id stays 255 and the caller's password is used.
        byte id = NOT_LOGGED_IN_ACCESS_LEVEL_ID;
        byte[] passwordData = password;

            // Manufacturing replaces both the id and the password, so the caller's bytes are
            // ignored.
            if (profile == ApplicationProfile.Manufacturing)
            {
                id = ZENTEVIK_ACCESS_LEVEL_ID;
                passwordData = _readManufacturerPassword;                     
            }

            // A null password, including null or empty text from the string overload, falls back
            // to the default bytes, so a request is always sent.
            if (passwordData is null)
            {
                passwordData = _notLoggedInPassword;                   
            }
            var oemExtendedAccessLevelPassword = new ExtendedAccessLevelPassword(passwordData);

            var accessLevel = new DeviceLayerInterface.AccessLevel(id, SecurityStrings.OemAccessLevelDescription, oemExtendedAccessLevelPassword, true);

            // The handler is attached before the request, so an event raised synchronously inside
            // SetCustomAccessLevel is still caught.
            CapabilitiesModule.AccessControl.AccessLevelSet += WhenAccessLevelIsSet;
            CapabilitiesModule.AccessControl.SetCustomAccessLevel(accessLevel, node);
    }

    public override void VerifyPassword(string password, ApplicationProfile profile, ICommunicationManager commManager, bool setPassword, NetworkNode node)
    {
        VerifyPassword(
            string.IsNullOrEmpty(password) ? (byte[])null : ConversionDllWrapper.DeConvert(password), profile,
            commManager, setPassword, node);
    }

    public override void EndCommunication(ICommunicationManager commManager, IDeviceLayer devLayer)
    {
        // The target is devLayer.SelectedDevice.Node, and the access level is rebuilt from the
        // default password rather than any stored one.
        var oemExtendedAccessLevelPassword = new ExtendedAccessLevelPassword(_notLoggedInPassword);

        var accessLevel = new DeviceLayerInterface.AccessLevel(OEM_ACCESS_LEVEL_ID, SecurityStrings.OemAccessLevelDescription, oemExtendedAccessLevelPassword, true);

        CapabilitiesModule.AccessControl.AccessLevelSet += WhenAccessLevelIsSet;
        CapabilitiesModule.AccessControl.SetCustomAccessLevel(accessLevel, devLayer.SelectedDevice.Node);
    }

    private void WhenAccessLevelIsSet(
        object sender,
        AccessLevelSetEventArgs e)
    {
        // Detaching means each request is answered once. The result is always ProtectionEnabled,
        // even for the request from EndCommunication.
        AccessControl.AccessLevelSet -= WhenAccessLevelIsSet;
        InvokePasswordVerified(OemProtectionStatus.ProtectionEnabled, string.Empty);
    }
}
