/*
 * Describes one selectable NTC option: which option it is, its beta value, resistance value and
 * series resistor, and a flag fixed at construction.
 */
namespace FeatureMtpIndoor
{
    public class MtpIndoorResistance
    {


        public MtpIndoorResistance(MTPIndoorViewModelData.NtcOptions name, int betaValue, int resistanceValue, int seriesResistor, bool readOnly)
        {
            Name = name;
            BetaValue = betaValue;
            ResistanceValue = resistanceValue;
            SeriesResistor = seriesResistor;
            ReadOnly = readOnly;
        }

        public MTPIndoorViewModelData.NtcOptions Name { get; set; }

        public int BetaValue { get; set; }

        public int ResistanceValue { get; set; }

        public int SeriesResistor { get; set; }

        /// <summary>
        /// Only the constructor can set this; the mapper passes true for Ntc1 and Ntc2 and false
        /// for Ntc3.
        /// </summary>
        public bool ReadOnly { get; private set; }

    }
}
