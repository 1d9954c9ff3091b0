/*
 * Gives the names of a control product's fixed properties: manufacturer, device and family types,
 * firmware levels and version, a twelve-digit code, a name and dim limits. The id and both names
 * pass 502.
 */
namespace Utility {
    public class ControlsProductProperties : IFeatures {
        public string FeatureId => v.dq(502);

        public string LongName => v.dq(502);

        public string ShortName => v.dq(502);

        public string ManufacturerCode => v.dq(412);

        public string DeviceType => v.dq(419);

        public string FamilyType => v.dq(440);

        public string FamilySubType => v.dq(437);

        public string FwReleaseLvl => v.dq(71);

        public string FwMaturityLvl => v.dq(82);

        /// <summary>
        /// The firmware version is named in three parts, a most significant part, a least
        /// significant part and a patch, so a caller must read all three to put one version
        /// together.
        /// </summary>
        public string FwVersionMsb => v.dq(108);

        public string FwVersionLsb => v.dq(127);

        public string FwPatchVersion => v.dq(10);

        public string TwelveNc => v.dq(27);

        public string DeviceName => v.dq(18);

        public string MinDimLvl => v.dq(47);

        /// <summary>
        /// AstMin and AstMax are each split into Msb and Lsb names, in the same way as the firmware
        /// version.
        /// </summary>
        public string AstMinMsb => v.dq(37);

        public string AstMinLsb => v.dq(51);

        public string AstMaxMsb => v.dq(201);

        public string AstMaxLsb => v.dq(199);
    }
}
