/*
 * One traceability session entry: programmer and interface ids, user id, four-part programmer
 * version and session time stamp.
 */
namespace FeaturesHandler
{
    public class TraceabilityRecord
    {
        public int ProgrammerId { get; set; }
        public int InterfaceId { get; set; }
        public long UserId { get; set; }
        public int ProgrammerVersionMajor { get; set; }
        public int ProgrammerVersionMinor { get; set; }
        public int ProgrammerVersionMicro { get; set; }
        public int ProgrammerVersionUpdate { get; set; }
        public int SessionTimeStamp { get; set; }
    }
}
