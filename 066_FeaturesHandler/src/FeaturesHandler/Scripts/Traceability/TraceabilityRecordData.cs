/*
 * Holds one traceability record read from a device: programmer and interface ids, a user id, and a
 * four-part programmer version. Equals compares all seven fields, so two records are equal only
 * when every id and version part matches.
 */
using System;

namespace FeaturesHandler.Scripts.Traceability
{
    public class TraceabilityRecordData : IEquatable<TraceabilityRecordData>
    {
        public int ProgrammerId { get; set; }

        public int InterfaceId { get; set; }

        /// <summary>
        /// This is a long because TraceabilityPacker.BuildUserId assembles it from five bytes,
        /// which can need up to 40 bits.
        /// </summary>
        public long UserId { get; set; }

        public int ProgrammerVersionMajor { get; set; }

        public int ProgrammerVersionMinor { get; set; }

        public int ProgrammerVersionMicro { get; set; }

        public int ProgrammerVersionUpdate { get; set; }

        public bool Equals(TraceabilityRecordData other)
        {
            return ProgrammerId == other.ProgrammerId
                && InterfaceId == other.InterfaceId
                && UserId == other.UserId
                && ProgrammerVersionMajor == other.ProgrammerVersionMajor
                && ProgrammerVersionMinor == other.ProgrammerVersionMinor
                && ProgrammerVersionMicro == other.ProgrammerVersionMicro
                && ProgrammerVersionUpdate == other.ProgrammerVersionUpdate;
        }
    }
}
