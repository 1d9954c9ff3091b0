/*
 * Holds ten general settings values under the ActiLume name: six integers and four boolean flags,
 * each kept in a private field and read or written through a matching internal property. The
 * properties store and return values unchanged, with no range checks, conversion or change
 * notification, so any int, negative ones included, is kept exactly as given.
 */
using System.Data.SQLite;
using System.Xml.Serialization;

namespace FeaturesHandler.Scripts.ActiLume
{
    public class ActiLumeGeneralData
    {
        /// <summary>
        /// Nothing here links one field to another, so the properties can be set in any order
        /// without side effects.
        /// </summary>
        private int region;
        private int mode;
        private int calibratedSetpoint;
        private bool sendHvacMessages;
        private int fadeTime;
        private int irChannel;
        private int occupancySharing;
        private int daliConfig;
        private bool burnIn;
        private bool walkTest;

        #region Internal
        internal int Region
        {
            get
            {
                return this.region;
            }
            set
            {               
                this.region = value;
            }
        }

        internal int Mode
        {
            get
            {
                return this.mode;
            }
            set
            {
                this.mode = value;
            }
        }

        internal int CalibratedSetpoint
        {
            get
            {
                return this.calibratedSetpoint;
            }
            set
            {
                this.calibratedSetpoint = value;
            }
        }

        internal bool SendHvacMessages
        {
            get
            {
                return this.sendHvacMessages;
            }
            set
            {
                this.sendHvacMessages = value;
            }
        }

        internal int FadeTime
        {
            get
            {
                return this.fadeTime;
            }
            set
            {
                this.fadeTime = value;
            }
        }

        internal int IrChannel
        {
            get
            {
                return this.irChannel;
            }
            set
            {
                this.irChannel = value;
            }
        }

        internal int OccupancySharing
        {
            get
            {
                return this.occupancySharing;
            }
            set
            {
                this.occupancySharing = value;
            }
        }

        internal int DaliConfig
        {
            get
            {
                return this.daliConfig;
            }
            set
            {
                this.daliConfig = value;
            }
        }

        internal bool BurnIn
        {
            get
            {
                return this.burnIn;
            }
            set
            {
                this.burnIn = value;
            }
        }

        internal bool WalkTest
        {
            get
            {
                return this.walkTest;
            }
            set
            {
                this.walkTest = value;
            }
        }
        #endregion

        /// <summary>
        /// Sets nothing, so every int starts at 0 and every bool at false until its property is
        /// assigned.
        /// </summary>
        public ActiLumeGeneralData()
        {
        }
    }
}
