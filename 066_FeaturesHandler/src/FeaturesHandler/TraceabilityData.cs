/*
 * Holds traceability state: a list of session records, a session count and an internal time code.
 */
using System.Collections.Generic;


namespace FeaturesHandler
{
    public class TraceabilityData
    {
        public TraceabilityData()
        {
            // The list property has no setter, and a new instance starts with three default
            // records.
            TraceabilityRecords = new List<TraceabilityRecord>()
            {
                new TraceabilityRecord(),
                new TraceabilityRecord(),
                new TraceabilityRecord(),
            };
        }

        public List<TraceabilityRecord> TraceabilityRecords { get; }
        public int SessionCount { get; set; }
        public int InternalTimeCode { get; set; }
    }
}
