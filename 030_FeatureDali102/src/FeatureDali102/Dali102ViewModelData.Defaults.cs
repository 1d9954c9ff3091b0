namespace FeatureDali102
{
    /// <summary>
    /// Limits, reset values and bit helpers of the DALI 102 gear settings.
    /// </summary>
    public partial class Dali102ViewModelData
    {
        /// <summary>
        /// Each group flag is one bit of the 16-bit gear groups word.
        /// </summary>
        private enum GearGroupsWordToBinary
        {
            GearGroup0, GearGroup1, GearGroup2, GearGroup3, GearGroup4, GearGroup5, GearGroup6, GearGroup7,
            GearGroup8, GearGroup9, GearGroup10, GearGroup11, GearGroup12, GearGroup13, GearGroup14, GearGroup15
        }

        private const byte SceneMinimum = 0;
        private const byte SceneMaximum = 255;

        /// <summary>
        /// 255 (MASK) leaves the scene unset.
        /// </summary>
        private const byte DefaultSceneValue = 255;

        private const byte DefaultPowerOnSystemFailurLevel = 254;
        private const byte DefaultMinimumLevel = 1;
        private const byte DefaultMaximumLevel = 254;
        private const byte DefaultFadeRate = 7;
        private const byte DefaultFadeTime = 0;
        private const byte DefaultExtendedFadeTimeBase = 0;
        private const byte DefaultExtendedFadeTimeMultiplier = 0;

        /// <summary>
        /// 255 (MASK) is a gear without a short address.
        /// </summary>
        private const byte DefaultShortAddress = 255;

        private const byte DefaultOperatingMode = 0;
        private const ushort DefaultEmptyGearGroup = 0;

        private const int BinaryConvertZero = 0;
        private const int BinaryConvertOne = 1;

        /// <summary>
        /// Keeps a shift count within the sixteen bits of the groups word.
        /// </summary>
        private const int GearGroupsBitMask = 0x0F;
    }
}
