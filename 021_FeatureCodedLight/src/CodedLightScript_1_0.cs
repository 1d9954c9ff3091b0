using CommLayer;

namespace FeatureCodedLight
{
    /// <summary>
    /// Device script of coded light 1.0, which keeps the enabled flag where 2.0 does.
    /// </summary>
    internal class CodedLightScript_1_0 : CodedLightScript_2_0
    {
        public CodedLightScript_1_0(ICommunicationManager commManager)
            : base(commManager)
        {
        }
    }
}
