using System;
using System.Collections.Generic;
using System.Data;
using Landevan.RecordingStorage;

namespace NetworkLayout
{
    /// <summary>
    /// This class represents a network device
    /// </summary>
    public class DeviceNode : NetworkNode
    {
        /// <summary>
        /// Type of this DeviceNode
        /// </summary>
        private List<DeviceType> _type = new List<DeviceType>();

        /// <summary>
        /// Firmware version of this DeviceNode 
        /// </summary>
        private string _version = string.Empty;

        /// <summary>
        /// Constructor for a specific protocol DeviceNode
        /// </summary>
        /// <param name="type">Protocol of this DeviceNode</param>
        public DeviceNode(ProtocolType type) :
            base(type)
        {
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether this device node is commissioned
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is commissioned; otherwise, <c>false</c>.
        /// </value>
        public bool IsCommissioned { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this this instance is in update mode
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is in update mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsInUpdateMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [name read].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [name read]; otherwise, <c>false</c>.
        /// </value>
        public bool NameRead { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [version read].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [version read]; otherwise, <c>false</c>.
        /// </value>
        public bool VersionRead { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [update status read].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [update status read]; otherwise, <c>false</c>.
        /// </value>
        public bool UpdateStatusRead { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is identification done.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is identification done; otherwise, <c>false</c>.
        /// </value>
        public bool IsIdentificationDone
        {
            // Update status is not part of identification. Only name and version must have been
            // read.
            get { return NameRead && VersionRead; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is virtual.
        /// Virtuar devices are live-simulated devices, like ZigBeeUsbStick virtual device.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is virtual; otherwise, <c>false</c>.
        /// </value>
        public bool IsVirtualDevice { get; set; }
        
        /// <summary>
        /// Gets or sets the type of the family e.g. Light, shading...
        /// </summary>
        public int? FamilyType { get; set; }

        /// <summary>
        /// Gets the network type of this device node
        /// e.g. Light, Shading, Server, ...
        /// </summary>
        public List<DeviceType> DeviceType
        {
        	get { return this._type; }
        	set 
            {
            	// This is a reference comparison. Assigning the same list instance, or changing
            	// the list in place, raises no NodeChanged event.
            	if (this._type != value)
            	{
            		this._type = value;
                    this.InvokeNodeChangedEvent();
            	}
        	}
        }
        
        /// <summary>
        /// Gets the firmware version
        /// </summary>
        public string Version
        {
        	get { return this._version; }
            set
            {
                // This is an ordinal string comparison. Only a changed text raises NodeChanged.
                if(this._version != value)
                {
                    this._version = value;
                    this.InvokeNodeChangedEvent();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is initialized.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is initialized; otherwise, <c>false</c>.
        /// </value>
        public bool IsInitialized { get; set; }

        /// <summary>
        /// Returns a string that represents the current DeviceNode.
        /// </summary>
        /// <returns>A string that represents the current DeviceNode.</returns>
        public override string ToString()
        {
            // With a NullAddress there is no address to show, so the text starts with the name and
            // has no address separator.
            if (Address is NullAddress)
            {
                return Name + Resources.SEPARATOR_DEVICENODE_TO_STRING_VERSION + this.Version;
            }

            return this.Address + Resources.SEPARATOR_DEVICENODE_TO_STRING + this.Name +
                   Resources.SEPARATOR_DEVICENODE_TO_STRING_VERSION + this.Version;
        }

        /// <summary>
        /// Comparse this DeviceNode to a object
        /// Returns true if both are equal 
        /// </summary>
        public override bool IsEqual(NetworkNode node)
        {
            // The checks run from cheapest to most specific. A node that is not a DeviceNode is
            // judged on type and name only, and its version is never compared.
            if (node.Type != this.Type)
            {
                return false;
            }

            if (node.Name != Name)
            {
                return false;
            }

            // Version is compared only when both nodes are DeviceNodes. A plain NetworkNode with
            // the same type and name counts as equal.
            if (node is DeviceNode)
            {
                DeviceNode deviceNode = node as DeviceNode;
                if (deviceNode.Version != this._version)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Updates the data- and localisation model to add the node entry to the table
        /// </summary>
        public override DataTable GetProperties()
        {
            DataTable result = new DataTable();
            // These column names match the protocol-specific tables, so Merge appends their rows
            // under the same two columns instead of adding new ones.
            result.Columns.Add(Resources.TABLE_COLUMN_DISPLAY_VALUE_NAME, typeof(string));
            result.Columns.Add(Resources.TABLE_COLUMN_RAW_VALUE_NAME, typeof(string));

            // Name and version always come first, ahead of the protocol-specific rows.
            result.Rows.Add(Strings.NODE_NAME, Name);
            result.Rows.Add(Strings.NAME_VERSION, Version);
            DataTable protocolSpecificTable = NodeInfo.GetProperties();
            // Merge appends the protocol rows after name and version. An empty table from an
            // unidentified node leaves just these two rows.
            result.Merge(protocolSpecificTable);
           
            return result;
        }
    }
}
