/*
 * Two small holders keyed by a percentage. PwmLevel pairs a fixed percent with a writable 16-bit
 * raw value, and CodedLightBuffers pairs a fixed percent with five short arrays created at equal
 * length. In each class the percent is set once in the constructor, while the other members can be
 * replaced through their setters.
 */
namespace FeatureCodedLightPwm
{
    /// <summary>
    /// used for feature specific purposes
    /// </summary>
    internal class PwmLevel
    {
        private readonly byte percent;
        /// <summary>
        /// Starts at 0 and changes only through RawValue.
        /// </summary>
        private ushort light;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="percent">factor for this object in %</param>
        internal PwmLevel(byte percent)
        {
            this.percent = percent;
        }

        /// <summary>Getter</summary>
        internal byte Percent
        {
            get { return this.percent; }
        }

        /// <summary>Getter</summary>
        internal ushort RawValue
        {
            get { return this.light; }
            set { this.light = value; }
        }
    }

    /// <summary>
    /// used for feature specific purposes
    /// </summary>
    internal class CodedLightBuffers
    {
        private readonly byte percent;
        /// <summary>
        /// Five independent arrays. The setters accept any array, including null or one of a
        /// different length, so the equal length holds only until one is replaced.
        /// </summary>
        private short[] firstBuffer;
        private short[] secondBuffer;
        private short[] thirdBuffer;
        private short[] fourthBuffer;
        private short[] fifthBuffer;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="percent">factor for this object in %</param>
        internal CodedLightBuffers(byte percent)
        {
            this.percent = percent;

            // Each buffer gets its own zero-filled array, with its length read separately from
            // element 13; a negative value makes array creation throw OverflowException.
            this.FirstBuffer = new short[ResourceAccessor.GetIntElement(13)];
            this.SecondBuffer = new short[ResourceAccessor.GetIntElement(13)];
            this.ThirdBuffer = new short[ResourceAccessor.GetIntElement(13)];
            this.FourthBuffer = new short[ResourceAccessor.GetIntElement(13)];
            this.FifthBuffer = new short[ResourceAccessor.GetIntElement(13)];
        }

        /// <summary>Getter</summary>
        internal byte Percent
        {
            get { return this.percent; }
        }

        /// <summary>Getter</summary>
        internal short[] FirstBuffer
        {
            get { return this.firstBuffer; }
            set { this.firstBuffer = value; }
        }

        /// <summary>Getter</summary>
        internal short[] SecondBuffer
        {
            get { return this.secondBuffer; }
            set { this.secondBuffer = value; }
        }

        /// <summary>Getter</summary>
        internal short[] ThirdBuffer
        {
            get { return this.thirdBuffer; }
            set { this.thirdBuffer = value; }
        }

        /// <summary>Getter</summary>
        internal short[] FourthBuffer
        {
            get { return this.fourthBuffer; }
            set { this.fourthBuffer = value; }
        }

        /// <summary>Getter</summary>
        internal short[] FifthBuffer
        {
            get { return this.fifthBuffer; }
            set { this.fifthBuffer = value; }
        }
    }
}
