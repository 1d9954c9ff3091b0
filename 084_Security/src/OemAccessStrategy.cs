/*
 * Sets a custom access level on a device node and reports the outcome through InvokePasswordSet.
 * Both SetPassword overloads subscribe to AccessControl.AccessLevelSet before asking AccessControl
 * to apply the level. WhenAccessLevelIsSet then removes itself and reports ProtectionEnabled.
 */
using Utility;
using NetworkLayout;
using CapabilitiesModule;
using SecurityInterface;
using CommLayer;
using System.CodeDom.Compiler;
using Security;
using Security.Activity;
using ConversionWrapper;
using System.Activities;
using CommLayerInterface;
using DeviceLayerInterface;

internal class OemAccessStrategy : OrpStrategy
{
    private const byte OEM_ACCESS_LEVEL_ID = 10;
    /// <summary>
    /// Fixed password bytes used in place of the caller's password under the Manufacturing profile.
    /// </summary>
    private static readonly byte[] _readManufacturerPassword = { (byte)'M', (byte)'F', (byte)'G', (byte)'_', (byte)'P', (byte)'W', (byte)'D' };

    /// <summary>
    /// Only the Service profile requires the user to present a password.
    /// </summary>
    public override bool UserNeedToPresentPassword(ApplicationProfile profile)
    {
        return profile == ApplicationProfile.Service
            ? true
            : false;
    }

    public override void SetPassword(byte accessLevelId, byte[] password, ApplicationProfile profile, NetworkNode node)
    {
        byte id = accessLevelId;
        byte[] passwordData = password;

            // Manufacturing ignores both arguments and uses level 10 with the fixed bytes, so it
            // never reaches the null branch.
            if (profile == ApplicationProfile.Manufacturing)
            {
                id = OEM_ACCESS_LEVEL_ID;
                passwordData = _readManufacturerPassword;
            }

            // Without a password no request is sent, and NoProtection is reported at once.
            if (passwordData is null)
            {
                InvokePasswordSet(OemProtectionStatus.NoProtection, Strings.LocalizedMessage06);
                return;
            }

            var oemExtendedAccessLevelPassword = new ExtendedAccessLevelPassword(passwordData);

             var accessLevel = new AccessLevel(id, SecurityStrings.OemAccessLevelDescription, oemExtendedAccessLevelPassword, true);
             // The handler is attached before the request, so an event raised synchronously inside
             // SetCustomAccessLevel is not missed.
             AccessControl.AccessLevelSet += WhenAccessLevelIsSet;
             AccessControl.SetCustomAccessLevel(accessLevel, node);
    }

    public override void SetPassword(AccessLevel accessLevel, NetworkNode node)
    {
        if(accessLevel.Password is null)
        {
            InvokePasswordSet(OemProtectionStatus.NoProtection, Strings.LocalizedMessage06);
            return;
        }
        AccessControl.AccessLevelSet += WhenAccessLevelIsSet;
        AccessControl.SetCustomAccessLevel(accessLevel, node);
    }

    private void WhenAccessLevelIsSet(
        object sender,
        AccessLevelSetEventArgs e)
    {
        // Detaching makes the handler one-shot. The event arguments are not inspected, so any
        // completion is reported as ProtectionEnabled.
        AccessControl.AccessLevelSet -= WhenAccessLevelIsSet;
        InvokePasswordSet(OemProtectionStatus.ProtectionEnabled, string.Empty);
    }
}
