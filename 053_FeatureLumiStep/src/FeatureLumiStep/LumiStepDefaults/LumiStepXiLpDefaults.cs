namespace FeatureLumiStep.LumiStepDefaults
{
    public class LumiStepXiLpDefaults : ILumiStepDeviceSpecificDefaults
    {
        public bool Enabled
        {
            get =>
#if DEBUG
                true;
#else
                false;
#endif
        }
    }
}
