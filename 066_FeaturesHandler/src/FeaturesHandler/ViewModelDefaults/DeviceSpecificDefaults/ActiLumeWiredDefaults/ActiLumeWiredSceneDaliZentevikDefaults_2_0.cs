
namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeWiredDefaults
{
    /// <summary>
    /// ActiLume wired Dali Refactored Scene device specific defaults and ranges
    /// </summary>
    public class ActiLumeWiredSceneDaliZentevikDefaults_2_0 : IActiLumeWiredSceneDeviceSpecificDefaults
    {
        /// <summary>
        /// Initializes ActiLume wired Dali Refactored Scene device specific defaults and ranges
        /// </summary>
        public ActiLumeWiredSceneDaliZentevikDefaults_2_0() { }
    }
}
