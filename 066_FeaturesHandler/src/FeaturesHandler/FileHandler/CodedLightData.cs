/*
 * Describes coded-light settings as XML-serializable objects: a root holding a version attribute,
 * generic calibration values and a list of PWM configurations. Each configuration has a dim level,
 * an average duty cycle and five PwmOffsetFrom rows, which together form a five-by-five table of
 * signed offsets between the points M1, Mh, Pz, Ph and P1.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FeaturesHandler.FileHandler
{
	public class CodedLightData
	{
		private const int VERSION = 1;
        [XmlAttribute]
        public int Version { get { return VERSION; } set { FileVersion = value; }}
        [XmlIgnore]
        public int FileVersion { get; set; }
		
        public GenericInfo GenericInfo { get; set; }

		public List<ConfigData> PwmConfig { get; set; }
	}

	public class GenericInfo
	{
        [XmlElement("CalibratedLEDCurrent")]
		public ushort CalibratedLedCurrent { get; set; }
		public ushort RefVoltage { get; set; }
    }

	public class ConfigData
	{
		/// <summary>
		/// The limits the ActiLume validators check against: the group checked first, the prolong
		/// timer range of a mode and the sensitivity only a standalone sensor may have.
		/// </summary>
		internal const int defaultValueAfterInitialisation = 0;
		internal static int MinProlongTimerLimitInMinutes => ViewModelDefaults.ActiLumeWiredModeViewModelDefaults.MinProlongTimer;
		internal static int MaxProlongTimerLimitInMinutes => ViewModelDefaults.ActiLumeWiredModeViewModelDefaults.MaxProlongTimer;
		/// <summary>
		/// Takes the largest key of the sensitivity dictionary; Enumerable.Max throws if that
		/// dictionary is empty.
		/// </summary>
		internal static int PresenceSensorSensitivityStandaloneValue => System.Linq.Enumerable.Max(ViewModelDefaults.ActiLumeWiredGeneralViewModelDefaults.PresenceSensorSensitivityValues.Keys);

		public byte DimLevel { get; set; }
		public ushort DutyCycleAvg { get; set; }
		public PwmOffsetFrom PwmOffsetFromM1 { get; set; }
		public PwmOffsetFrom PwmOffsetFromMh { get; set; }
		public PwmOffsetFrom PwmOffsetFromPz { get; set; }
		public PwmOffsetFrom PwmOffsetFromPh { get; set; }
		public PwmOffsetFrom PwmOffsetFromP1 { get; set; }
	}

	public class PwmOffsetFrom
	{
		public short PwmOffsetToM1 { get; set; }
		public short PwmOffsetToMh { get; set; }
		public short PwmOffsetToPz { get; set; }
		public short PwmOffsetToPh { get; set; }
		public short PwmOffsetToP1 { get; set; }
    }
}
