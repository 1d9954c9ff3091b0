/*
 * Gives the names of a stored PWM calibration for coded light: duty cycles and offsets for each
 * step from 10 to 100 percent, a reference voltage, a calibrated LED current and CRCs over them.
 * Each original getter calls v.dq with its own fixed number whenever it is read, and the class
 * holds no state. The static FeatureIdValue backs FeatureId. The five PwmOffsetsSmallH names make
 * no call of their own: each forwards to one PwmOffset getter.
 */
namespace Utility {
    public class CodedLightPwmFeatures : IFeatures {
        /// <summary>
        /// Static, so callers can read the id without building an instance.
        /// </summary>
        public static string FeatureIdValue => v.dq(1053);

        public string FeatureId => FeatureIdValue;

        public string LongName => v.dq(1071);

        public string ShortName => v.dq(1071);

        public string PwmDutyCycleValues => v.dq(1087);

        public string PwmOffsets10Percent => v.dq(1228);

        public string PwmOffsets20Percent => v.dq(1232);

        public string PwmOffsets30Percent => v.dq(1252);

        public string PwmOffsets40Percent => v.dq(1160);

        public string PwmOffsets50Percent => v.dq(1180);

        public string PwmOffsets60Percent => v.dq(1184);

        public string PwmOffsets70Percent => v.dq(1204);

        public string PwmOffsets80Percent => v.dq(856);

        public string PwmOffsets90Percent => v.dq(876);

        public string PwmOffsets100Percent => v.dq(880);

        /// <summary>
        /// Names the table that holds the ten percentage offset entries above.
        /// </summary>
        public string PwmOffsetsValues => v.dq(795);

        public string ReferenceVoltage => v.dq(810);

        public string CalibratedLedCurrent => v.dq(825);

        public string ConfigurationCrc => v.dq(972);

        /// <summary>
        /// The two offset CRC names split the table at 50 percent: one covers 10 to 50, the other
        /// 60 to 100.
        /// </summary>
        public string Offset10To50Crc => v.dq(979);

        public string Offset60To100Crc => v.dq(998);

        public string DutyCycle10Percent => v.dq(904);

        public string DutyCycle20Percent => v.dq(925);

        public string DutyCycle30Percent => v.dq(930);

        public string DutyCycle40Percent => v.dq(951);

        public string DutyCycle50Percent => v.dq(580);

        public string DutyCycle60Percent => v.dq(617);

        public string DutyCycle70Percent => v.dq(638);

        public string DutyCycle80Percent => v.dq(515);

        public string DutyCycle90Percent => v.dq(528);

        public string DutyCycle100Percent => v.dq(549);

        /// <summary>
        /// Five offset names follow: minus one, minus h, zero, plus h and plus one, each with its
        /// own number. The aliases below return these same getters.
        /// </summary>
        public string PwmOffsetMinusOne => v.dq(713);

        public string PwmOffsetMinusH => v.dq(722);

        public string PwmOffsetZero => v.dq(741);

        public string PwmOffsetPlusH => v.dq(651);

        public string PwmOffsetPlusOne => v.dq(671);

        /// <summary>
        /// The same five offset names under the names the saved offset tables use.
        /// </summary>
        public string PwmOffsetsSmallHMinusOneValues => PwmOffsetMinusOne;

        public string PwmOffsetsSmallHMinusHValues => PwmOffsetMinusH;

        public string PwmOffsetsSmallHZeroValues => PwmOffsetZero;

        public string PwmOffsetsSmallHPlusHValues => PwmOffsetPlusH;

        public string PwmOffsetsSmallHPlusOneValues => PwmOffsetPlusOne;
    }
}
