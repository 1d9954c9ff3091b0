/*
 * Declares no members, so every default is inherited unchanged from
 * ActiLumeWiredModeDaliZentevikDefaults_2_0.
 */
namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeWiredDefaults
{
    public class ActiLumeWiredModeDaliZentevikDefaults_2_3 : ActiLumeWiredModeDaliZentevikDefaults_2_0
    {
    }
}
