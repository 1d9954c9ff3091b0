/*
 * Gives the names of a coded light injector's settings, from CRC use and preload to symbol rate,
 * modulation depth and data length. Each getter calls v.dq with a fixed number on every read.
 * LongName and ShortName pass 1148, the same number CodedLightFeatures uses for its names.
 */
namespace Utility {
    public class CodedLightInjectorFeatures : IFeatures {
        public string FeatureId => v.dq(1032);

        public string LongName => v.dq(1148);

        public string ShortName => v.dq(1148);

        public string UseCrc => v.dq(14127);

        public string CrcPreloadValue => v.dq(14136);

        public string Imi => v.dq(14276);

        public string Ipi => v.dq(14296);

        public string UseRandomData => v.dq(14300);

        /// <summary>
        /// Passes 9432, the number every Enabled getter in these classes passes.
        /// </summary>
        public string Enabled => v.dq(9432);

        public string SymbolRate => v.dq(14334);

        public string ModulationDepth => v.dq(14215);

        public string AbsRel => v.dq(14246);

        public string DataLength => v.dq(14271);

        public string CodedLightData => v.dq(13888);

        public string Crc => v.dq(13856);
    }
}
