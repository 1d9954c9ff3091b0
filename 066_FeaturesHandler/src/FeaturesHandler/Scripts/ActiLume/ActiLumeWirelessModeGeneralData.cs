namespace FeaturesHandler.Scripts.ActiLume
{
    /// <summary>
    /// Six unnamed integer slots with no range checks. All of them start at 0.
    /// </summary>
    public class ActiLumeWirelessModeGeneralData
    {
        private int _firstValue;
        private int _secondValue;
        private int _thirdValue;
        private int _fourthValue;
        private int _fifthValue;
        private int _sixthValue;

        /// <summary>
        /// The properties are internal, so only code in the same assembly can set them, even though
        /// the class is public.
        /// </summary>
        internal int FirstValue
        {
            get { return _firstValue; }
            set { _firstValue = value; }
        }
        internal int SecondValue
        {
            get { return _secondValue; }
            set { _secondValue = value; }
        }
        internal int ThirdValue
        {
            get { return _thirdValue; }
            set { _thirdValue = value; }
        }
        internal int FourthValue
        {
            get { return _fourthValue; }
            set { _fourthValue = value; }
        }
        internal int FifthValue
        {
            get { return _fifthValue; }
            set { _fifthValue = value; }
        }
        internal int SixthValue
        {
            get { return _sixthValue; }
            set { _sixthValue = value; }
        }
    }
}
