namespace FeatureLumiStep.LumiStepDefaults
{
    public class LumiStepDefaults : ILumiStepDeviceSpecificDefaults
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
