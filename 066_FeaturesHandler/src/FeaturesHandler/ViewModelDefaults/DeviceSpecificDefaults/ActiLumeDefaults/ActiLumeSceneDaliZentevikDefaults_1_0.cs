/*
 * An empty class serving as the 1_0 scene defaults object.
 */
namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeDefaults
{
	public class ActiLumeSceneDaliZentevikDefaults_1_0 : IActiLumeSceneDeviceSpecificDefaults
	{
	}
}
