using System;
using System.Xml.Serialization;
using NetworkLayout;

namespace Scheduler
{
    /// <summary>
    /// Abstract Base class for all possible items in the schedule.
    /// </summary>
    [XmlInclude(typeof(CmdItem))]
    [XmlInclude(typeof(BeginForItem))]
    [XmlInclude(typeof(EndForItem))]
    [XmlInclude(typeof(DcItem))]
    public abstract class ScheduleItem
    {
        /// <summary>
        /// A default constructor setting a default address type, an empty address and a default time out.
        /// </summary>
        protected ScheduleItem()
        {
            // These defaults apply only when no value is read from the file, so an item loaded
            // without these attributes gets IPAndPort, an empty address and a 1000 ms timeout.
            AddressType = AddressType.IPAndPort;
            Address = string.Empty;
            // Timeout in milliseconds; 1000 means a command waits one second for a response.
            TimeOut = 1000;
        }

        /// <summary>
        /// Is set to <see langword="true"/> if this item should wait with its execution until the <see cref="StartTime"/> is reached.
        /// </summary>
        [XmlAttribute("UseStartTime")]
        public bool UseStartTime { get; set; }

        /// <summary>
        /// The time when the execution of this item will be started. Can be anytime if <see cref="UseStartTime"/> is <see langword="false"/>.
        /// </summary>
        [XmlAttribute("StartTime")]
        public DateTime StartTime { get; set; }

        /// <summary>
        /// The time in ms for how long the command execution may wait for a response before considering ot timed out.
        /// </summary>
        [XmlAttribute("TimeOut")]
        public int TimeOut { get; set; }

        /// <summary>
        /// The IP Address of the device to send the command to. Or the OPC Server Path if <see cref="NetworkLayout.AddressType"/> is <see cref="AddressType.OPCServerPath"/>
        /// </summary>
        [XmlAttribute("Address")]
        public string Address { get; set; }

        /// <summary>
        /// The type of the address, Defines how the <see cref="Address"/> is interpreted and used.
        /// </summary>
        [XmlAttribute("AddressType")]
        public AddressType AddressType { get; set; }

        /// <summary>
        /// Only used for information and activity output. Will be set during execution.
        /// </summary>
        [XmlIgnore]
        public string Response { get; set; }

        /// <summary>
        /// Event that gets raised whenever a property of this item instance changes.
        /// Is used to propagate information about a change to an item to the user interface. 
        /// </summary>
        public event EventHandler PropertyChanged;

        /// <summary>
        /// Indicates whether this ScheduleItem is valid in its current Configuration.
        /// Will be checked before the execution of items.
        /// </summary>
        /// <returns><see langword="true"/> if this item is valid, <see langword="false"/> otherwise.</returns>
        public virtual bool IsValid()
        {
            // Base items are always valid; subclasses override this to add their own checks, and
            // execution relies on it before running items.
            return true;
        }

        /// <summary>
        /// Method to be called by subclasses whenever a Property that gets changed by the user is changed. Will propagate the information 
        /// about the change via the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="sender">The object which was the trigger for the change.</param>
        /// <param name="e">The args for the event containing info about the change.</param>
        public void InvokePropertyChanged(object sender, EventArgs e)
        {
            // The null-conditional call makes raising safe when no handler is attached; sender is
            // passed through, so handlers see the object that changed, not always this item.
            PropertyChanged?.Invoke(sender, e);
        }
    }
}
