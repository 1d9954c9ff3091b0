using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CommLayer
{
    /// <summary>
    /// Class that is used to house the command information read from an xml file.
    /// 
    /// The mCommandsList list is where the commands go when read from the xml.
    /// The .Commands dictionary is filled whenever the CommandsList setter is called
    /// and allows direct lookups of commands using the command number as the key.
    /// </summary>
    public class ProtocolCommands
    {
        private String mProtocolVersion;
        private List<Command> mCommandsList;

        /// <summary>
        /// The protocol version is a text string set in the xml file to the version of
        /// your xml file. It is stored as an attribute of the root element.
        /// </summary>
        [XmlAttribute("ProtocolVersion")]
        public String ProtocolVersion
        {
            get { return mProtocolVersion; }
            set { mProtocolVersion = value; }
        }

        /// <summary>
        /// The element container that houses all of the commands read from your xml file.
        /// 
        /// The mCommandsList holds the sequential list read from the xml file.
        /// Setting this property also rebuilds the Commands dictionary.
        /// </summary>
        [XmlArray("Commands")]
        public Command[] CommandsArray
        {
            get { return mCommandsList == null ? null : mCommandsList.ToArray(); }
            set { CommandsList = new List<Command>(value); }
        }

        /// <summary>
        /// The sequential list of commands; setting it rebuilds the Commands dictionary.
        /// </summary>
        [XmlIgnore]
        public List<Command> CommandsList
        {
            // Returns the same list instance, so changes made through it do not reach the Commands
            // dictionary.
            get { return mCommandsList; }
            set
            {
                // Clearing before the loop keeps the dictionary from holding keys of a previously
                // assigned list; it is not rebuilt when items are later added to the returned
                // list.
                if (Commands != null) Commands.Clear();
                mCommandsList = value;
                // Duplicate CMD values throw ArgumentException here, since Dictionary.Add rejects
                // a repeated key; a null list throws NullReferenceException. The field initializer
                // runs first, so Commands is never null during XML reads.
                foreach (Command command in mCommandsList) Commands.Add(command.CMD, command);
            }
        }

        /// <summary>
        /// This member is ignored by the XmlSerializer. It provides a fast lookup for
        /// commands by their command number.
        /// </summary>
        [XmlIgnore]
        public Dictionary<int, Command> Commands = new Dictionary<int, Command>();
    }

    /// <summary>
    /// This structure holds a parameter defined in the xml.
    /// </summary>
    public struct Parameter
    {
        private String mName;
        private int mBytes;
        private int mMinValue;
        private int mMaxValue;
        private int mDefaultValue;
        private int mCount;

        /// <summary>
        /// the name of the parameter, useful when it comes to printing the command to the screen.
        /// </summary>
        [XmlAttribute("Name")]
        public String Name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// the number of bytes this parameter stores inside a transmit buffer.
        /// </summary>
        [XmlAttribute("Bytes")]
        public int Bytes
        {
            get { return mBytes; }
            set { mBytes = value; }
        }

        /// <summary>
        /// specifies the minimum value this parameter can hold
        /// </summary>
        [XmlAttribute("MinValue")]
        public int MinValue
        {
            get { return mMinValue; }
            set { mMinValue = value; }
        }

        /// <summary>
        /// specifies the maximum value this parameter can hold
        /// </summary>
        [XmlAttribute("MaxValue")]
        public int MaxValue
        {
            get { return mMaxValue; }
            set { mMaxValue = value; }
        }

        /// <summary>
        /// the default value of the parameter.
        /// </summary>
        [XmlAttribute("DefaultValue")]
        public int DefaultValue
        {
            get { return mDefaultValue; }
            set { mDefaultValue = value; }
        }

        /// <summary>
        /// Specifies the number of indexes this parameter can be used to index.
        /// </summary>
        [XmlAttribute("Count")]
        public int Count
        {
            get { return mCount; }
            set { mCount = value; }
        }
    }

    /// <summary>
    /// A command struct is used to define a command definition from the xml file.
    /// 
    /// Attributes are used to specify how each element should be labeled when the xml
    /// serializer translates the xml file into something we can understand.
    /// </summary>
    public struct Command
    {
        private String mName;
        private int mCommand;
        private String mAddress;
        private String mType;
        private int mNrParameters;
        private int mNrDataBytes;
        private String mChecksum;
        private String mDescription;
        private List<Parameter> mParameters;

        /// <summary>
        /// a convienient name for the command being defined.
        /// </summary>
        [XmlAttribute("Name")]
        public String Name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// the command number used by the protocol.
        /// </summary>
        [XmlAttribute("Command")]
        public int CMD
        {
            get { return mCommand; }
            set { mCommand = value; }
        }

        /// <summary>
        /// the address associated with the command.
        /// </summary>
        [XmlAttribute("Address")]
        public String Address
        {
            get { return mAddress; }
            set { mAddress = value; }
        }

        /// <summary>
        /// Specifies the command type.
        /// </summary>
        [XmlAttribute("Type")]
        public String Type
        {
            get { return mType; }
            set { mType = value; }
        }

        /// <summary>
        /// the number of parameters this command has defined for it.
        /// </summary>
        [XmlAttribute("NrParameters")]
        public int NrParameters
        {
            get { return mNrParameters; }
            set { mNrParameters = value; }
        }

        /// <summary>
        /// the number of data bytes this command uses at the tail
        /// end of the parameters. This is in addition to all of the parameter sizes.
        /// </summary>
        [XmlAttribute("NrDataBytes")]
        public int NrDataBytes
        {
            get { return mNrDataBytes; }
            set { mNrDataBytes = value; }
        }

        /// <summary>
        /// a string describing the checksum used with this command.
        /// </summary>
        [XmlAttribute("Checksum")]
        public String Checksum
        {
            get { return mChecksum; }
            set { mChecksum = value; }
        }

        /// <summary>
        /// the list of parameters defined for this command.
        /// </summary>
        [XmlArray("Parameters")]
        public List<Parameter> Parameters
        {
            get { return mParameters; }
            set { mParameters = value; }
        }

        /// <summary>
        /// a friendly description of what this command does.
        /// </summary>
        [XmlAttribute("Description")]
        public String Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }
    }
}
