/*
 * Keys for OEM traceability data come from v.dq, alongside fixed values for laying that data out.
 * Each key property calls v.dq on every read, so the class keeps no state. The GTIN length and pad
 * character are plain values behind getters, while the three format identifiers are compile-time
 * constants. A field's key comes from this class, while one of the identifiers picks its format.
 */
namespace Utility
{
    public class OemTraceability : IFeatures
    {
        public string FeatureId { get { return v.dq(5950); } }
        public string LongName { get { return v.dq(6094); } }
        public string ShortName { get { return v.dq(6126); } }
        /// <summary>
        /// OemGtin works with OemGtinLength and OemGtinPadChar below. For example, a GTIN of 12
        /// digits needs one '0' to reach 13.
        /// </summary>
        public string OemGtin { get { return v.dq(13739); } }
        public string OemIdentificationNumber { get { return v.dq(6143); } }
        public string UseDeviceUid { get { return v.dq(6018); } }
        public string FormatIdentifier { get { return v.dq(6045); } }
        public string AdditionalInfo { get { return v.dq(6051); } }
        public string LuminaireColor { get { return v.dq(6076); } }
        public string LuminaireDateOfManufacture { get { return v.dq(5709); } }
        public string LuminaireManufacturerName { get { return v.dq(5738); } }
        public string LuminaireStyle { get { return v.dq(5744); } }
        public string NominalInputPower { get { return v.dq(5633); } }
        public string MinAcMainsVoltage { get { return v.dq(5655); } }
        public string MaxAcMainsVoltage { get { return v.dq(5669); } }
        public string PowerMinDimLevel { get { return v.dq(5835); } }
        public string InputPowerAtNominalInputPower { get { return v.dq(5850); } }
        public string InputPowerAtPhysicalMinLevel { get { return v.dq(5860); } }
        /// <summary>
        /// The three DALI dim level keys for power factors 0.9, 0.8 and 0.7 pass unrelated numbers
        /// rather than a sequence.
        /// </summary>
        public string DaliDimLevelPfZeroDotNine { get { return v.dq(5767); } }
        public string DaliDimLevelPfZeroDotEight { get { return v.dq(5805); } }
        public string DaliDimLevelPfZeroDotSeven { get { return v.dq(5450); } }
        public string LuminaireLightSource { get { return v.dq(5463); } }
        public string LuminaireColorCode { get { return v.dq(5498); } }
        public string NominalLightOutput { get { return v.dq(5391); } }
        public string Cct { get { return v.dq(5404); } }
        public string Cri { get { return v.dq(5392); } }
        public string DistributionType { get { return v.dq(5396); } }
        public string IndependentOccupancySensorPresent { get { return v.dq(5435); } }
        public string LsiDevicePresent { get { return v.dq(5593); } }
        public string ServiceTag { get { return v.dq(5608); } }
        public string LuminaireDesignation { get { return v.dq(5605); } }
        public string LuminaireIdentification { get { return v.dq(5512); } }
        /// <summary>
        /// The GTIN's digits and what pads it to them.
        /// </summary>
        public int OemGtinLength { get { return 13; } }
        /// <summary>
        /// The getters return the same values on every read. A GTIN that is already 13 digits long
        /// needs no padding.
        /// </summary>
        public char OemGtinPadChar { get { return '0'; } }
        /// <summary>
        /// The format of the extended fields; the optical and RF base formats have no fields of
        /// their own and hold plain text.
        /// </summary>
        public const ushort EXTENDED_FORMAT_IDENTIFIER = 200;
        /// <summary>
        /// Because these are const, callers copy the values at compile time, so changing one means
        /// rebuilding every assembly that uses it. The identifiers are consecutive: 200 for
        /// extended, 201 for optical base and 202 for RF base.
        /// </summary>
        public const ushort OPTICAL_BASE_FORMAT_IDENTIFIER = 201;
        public const ushort RF_BASE_FORMAT_IDENTIFIER = 202;
    }
}
