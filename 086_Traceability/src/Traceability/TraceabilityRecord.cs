/*
 * Data types for traceability records and their display text. TraceabilityFormData holds a list of
 * records along with a session count and the last unknown-configuration timestamp. Each record is
 * either empty or non-empty. A non-empty record carries the programmer and interface types. It is
 * then either a known record, with order information, programmer version, session time and expert
 * flag, or an unknown record with an integer timestamp. The order information subclasses differ
 * only in how ToString renders the order id.
 */
using System;
using System.Collections.Generic;
using Utility;

namespace Traceability
{
    public class TraceabilityFormData
    {
        public TraceabilityFormData()
        {
            // The list is created here and its setter is private, so callers add records to this
            // one instance and never see it as null.
            TraceabilityRecords = new List<TraceabilityFormRecord>();
        }

        public List<TraceabilityFormRecord> TraceabilityRecords { get; private set; }
        public int SessionCount { get; set; }
        public int LastUnknownConfigurationTimeStamp { get; set; }
    }

    public abstract class TraceabilityFormRecord
    {
        protected TraceabilityFormRecord()
        {
        }
    }

    public class TraceabilityEmptyRecord : TraceabilityFormRecord
    {
        public TraceabilityEmptyRecord()
        {
        }
    }

    public class TraceabilityNonEmptyRecord : TraceabilityFormRecord
    {
        public TraceabilityProgrammerType ProgrammerType { get; set; }
        public TraceabilityInterfaceType InterfaceType { get; set; }

        public TraceabilityNonEmptyRecord()
        {
        }
    }

    public class TraceabilityKnownRecord : TraceabilityNonEmptyRecord
    {
        /// <summary>
        /// True if an expert session was recorded, false otherwise
        /// </summary>
        public bool ExpertUserSoftwareKey { get; set; }
        public OrderInformation OrderInformation { get; set; }
        public SimpleVersion ProgrammerVersionNumber { get; set; }
        public DateTime SessionTimeStamp { get; set; }

        public TraceabilityKnownRecord()
        {
        }
    }
    public class TraceabilityUnknownRecord : TraceabilityNonEmptyRecord
    {
        /// <summary>
        /// Log's timestamp, 
        /// Note: it is basically the session count that controller assigns every time it writes an unknown configuration record
        /// The controller ensures they are not repeated. 
        /// </summary>
        public int UnknownConfigurationTimeStamp { get; set; }

        public TraceabilityUnknownRecord()
        {
        }
    }

    public abstract class OrderInformation
    {
        /// <summary>
        /// Order ids made through this constructor are always marked valid, so every
        /// AlphabeticOrderInformation and ExpertOrderInformation has ValidOrderIds true.
        /// </summary>
        protected OrderInformation(long orderId)
        {
            ValidOrderIds = true;
            OrderId = orderId;
        }

        /// <summary>
        /// Chaining to the one-argument constructor sets OrderId and a true flag first; the
        /// assignment below then replaces the flag with the caller's value.
        /// </summary>
        protected OrderInformation(long orderId, bool validOrderIds) : this(orderId)
        {
            ValidOrderIds = validOrderIds;
        }

        public long OrderId { get; }
        public bool ValidOrderIds { get; }
    }

    public class RegularOrderInformation : OrderInformation
    {
        public RegularOrderInformation(long orderId, int subOrderId, bool validOrderIds) : base(orderId, validOrderIds)
        {
            SubOrderId = subOrderId;
        }

        public int SubOrderId { get; }

        public override string ToString()
        {
            // A SubOrderId of zero prints the bare id, so order 1234 gives "1234" with invariant
            // digits. A nonzero sub-order passes OrderId as argument 0 and SubOrderId as argument
            // 1 to the resource format string.
            return SubOrderId == 0 ? OrderId.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Format(TraceabilityStrings.Barcode2DProductionOrderNumber, OrderId, SubOrderId);
        }
    }
    public class ExpertOrderInformation : AlphabeticOrderInformation
    {
        public ExpertOrderInformation(long orderId, string prefixCharacter) : base(orderId, prefixCharacter)
        {
        }

        public override string ToString()
        {
            // The prefix passed to the constructor is kept but left out here; only OrderId goes
            // into the resource format string.
            return string.Format(TraceabilityStrings.DefaultErrorMessage, OrderId);
        }
    }

    public class AlphabeticOrderInformation : OrderInformation
    {
        public AlphabeticOrderInformation(long orderId, string prefixCharacter) : base(orderId)
        {
            PrefixCharacter = prefixCharacter;
        }

        public string PrefixCharacter { get; set; }

        public override string ToString()
        {
            // The prefix is upper-cased with invariant rules and the id is appended, so prefix "a"
            // with order 42 gives "A42".
            return PrefixCharacter.ToUpper(System.Globalization.CultureInfo.InvariantCulture) + OrderId;
        }
    }

    public class TraceabilitySessionEventArgs : EventArgs
    {
        /// <summary>
        /// Both values are fixed at construction, because the setters are private.
        /// </summary>
        public TraceabilitySessionEventArgs(TraceabilitySessionMode sessionMode, bool success)
        {
            SessionMode = sessionMode;
            Success = success;
        }

        public TraceabilitySessionMode SessionMode { get; private set; }
        public bool Success { get; private set; }
    }
}
