using System.Data.SQLite;
using System.Xml.Serialization;

namespace FeaturesHandler.Scripts.ActiLume
{
    /// <summary>
    /// Plain holder of general settings: seven integers and three flags. No property validates,
    /// clamps or converts, so any range rules must be enforced by whoever reads or writes these
    /// values.
    /// </summary>
    public class ActiLumeGeneralData
    {
        /// <summary>
        /// All fields start at their defaults, 0 for integers and false for flags, until a setter
        /// runs.
        /// </summary>
        private int firstValue;
        private int secondValue;
        private int thirdValue;
        private bool firstFlag;
        private int fourthValue;
        private int fifthValue;
        private int sixthValue;
        private int seventhValue;
        private bool secondFlag;
        private bool thirdFlag;

        #region Internal
        /// <summary>
        /// Properties are internal, so XmlSerializer, which only handles public members, will not
        /// write or read them; saving or loading must copy them explicitly.
        /// </summary>
        internal int FirstValue
        {
            get
            {
                return this.firstValue;
            }
            set
            {               
                this.firstValue = value;
            }
        }

        internal int SecondValue
        {
            get
            {
                return this.secondValue;
            }
            set
            {
                this.secondValue = value;
            }
        }

        internal int ThirdValue
        {
            get
            {
                return this.thirdValue;
            }
            set
            {
                this.thirdValue = value;
            }
        }

        internal bool FirstFlag
        {
            get
            {
                return this.firstFlag;
            }
            set
            {
                this.firstFlag = value;
            }
        }

        internal int FourthValue
        {
            get
            {
                return this.fourthValue;
            }
            set
            {
                this.fourthValue = value;
            }
        }

        internal int FifthValue
        {
            get
            {
                return this.fifthValue;
            }
            set
            {
                this.fifthValue = value;
            }
        }

        internal int SixthValue
        {
            get
            {
                return this.sixthValue;
            }
            set
            {
                this.sixthValue = value;
            }
        }

        internal int SeventhValue
        {
            get
            {
                return this.seventhValue;
            }
            set
            {
                this.seventhValue = value;
            }
        }

        internal bool SecondFlag
        {
            get
            {
                return this.secondFlag;
            }
            set
            {
                this.secondFlag = value;
            }
        }

        internal bool ThirdFlag
        {
            get
            {
                return this.thirdFlag;
            }
            set
            {
                this.thirdFlag = value;
            }
        }
        #endregion

        /// <summary>
        /// Leaves every value at its default; callers must fill in each property before the object
        /// reflects a device.
        /// </summary>
        public ActiLumeGeneralData()
        {
        }
    }
}
