/*
 * Reads emergency-lighting diagnostics from a single memory bank and turns the raw bytes into
 * display values. ReadSpecificDiagnostics queues one read, and its reply goes to
 * HandleEmergencyDiagnostics. That handler decodes four 32-bit big-endian second counters and one
 * 16-bit cycle count into SingleDiagnosticsValues. The static helpers turn seconds into hours,
 * minutes or a chosen unit. Each helper maps an all-ones raw value to null.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;
using Utility.Types;

namespace FeatureDiagnostics {
    public class DiagnosticsEmergencyScriptV1 : DiagnosticsScript {
        private const ushort DIAGNOSTICS_MB = 48644;
        private const byte START_BYTE_ADDR = 4;
        private const byte READ_LENGTH = 18;
        private const int HOURS_PER_DAY = 24;
        private const int MINUTES_PER_HOUR = 60;

        public DiagnosticsEmergencyScriptV1(ICommunicationManager commManager, CancellationToken cancellationToken = null)
            : base(commManager, cancellationToken) {
        }

        /// <summary>
        /// Only this bank is reported as used, matching the single read queued below.
        /// </summary>
        public override List<ushort> UsedMemoryBanks() {
            return new List<ushort> { DIAGNOSTICS_MB };
        }

        protected override void ReadSpecificDiagnostics(NetworkNode node) {
            // Reads 18 bytes starting at byte 4: four 4-byte counters followed by one 2-byte
            // count, which is the layout the handler indexes.
            QueueAction(() => ReadMemoryBank(DIAGNOSTICS_MB, START_BYTE_ADDR, READ_LENGTH, HandleEmergencyDiagnostics, node),
                FeatureSet.DiagnosticsEmergency.Values, ReadWriteStatus.MediumPriority, node);
        }

        protected void HandleEmergencyDiagnostics(CommunicationMessage message) {
            // Bytes are big-endian, so 00 00 0E 10 gives 3600 seconds, which is shown as 1 hour.
            uint emergencyTimeSeconds = (uint)((message.Data[0] << 24) | (message.Data[1] << 16) | (message.Data[2] << 8) | message.Data[3]);
            SingleDiagnosticsValues.Add(new SingleDiagnosticsValue {
                DisplayName = DiagnosticsTextResource.LampEmergencyTime,
                DisplayUnit = DiagnosticsTextResource.Unit.Hours,
                DriverValue = ConvertSecondsToHoursUint(emergencyTimeSeconds)
            });

            uint lampOperationTimeSeconds = (uint)((message.Data[4] << 24) | (message.Data[5] << 16) | (message.Data[6] << 8) | message.Data[7]);
            SingleDiagnosticsValues.Add(new SingleDiagnosticsValue {
                DisplayName = DiagnosticsTextResource.LampTotalOperationTime,
                DisplayUnit = DiagnosticsTextResource.Unit.Hours,
                DriverValue = ConvertSecondsToHoursUint(lampOperationTimeSeconds)
            });

            uint durationTestTimeSeconds = (uint)((message.Data[8] << 24) | (message.Data[9] << 16) | (message.Data[10] << 8) | message.Data[11]);
            SingleDiagnosticsValues.Add(new SingleDiagnosticsValue {
                DisplayName = DiagnosticsTextResource.LastDurationTestTime,
                DisplayUnit = DiagnosticsTextResource.Unit.Minutes,
                DriverValue = ConvertSecondsToMinutes(durationTestTimeSeconds)
            });

            uint timeSinceLastTestSeconds = (uint)((message.Data[12] << 24) | (message.Data[13] << 16) | (message.Data[14] << 8) | message.Data[15]);
            // The unit is chosen first, and the value is then converted to that same unit, so the
            // number and its label agree.
            var unit = GetSuitableTimeUnit(timeSinceLastTestSeconds);
            SingleDiagnosticsValues.Add(new SingleDiagnosticsValue {
                DisplayName = DiagnosticsTextResource.TimeSinceLastDurationTest,
                DisplayUnit = unit,
                DriverValue = ConvertSecondsToGivenUnit(timeSinceLastTestSeconds, unit)
            });

            // 0xFFFF is shown as no value (null) rather than as a count.
            ushort totalDischargeCycles = (ushort)((message.Data[16] << 8) | message.Data[17]);
            SingleDiagnosticsValues.Add(new SingleDiagnosticsValue {
                DisplayName = DiagnosticsTextResource.TotalNumberOfDischargeCycles,
                DriverValue = totalDischargeCycles == 0xFFFF ? (long?)null : totalDischargeCycles
            });
        }

        /// <summary>
        /// Whole hours, with the remainder truncated: 90000 s is 1 day and 1 hour in the TimeSpan,
        /// so 1 + 1*24 = 25.
        /// </summary>
        private static uint? ConvertSecondsToHoursUint(uint seconds) {
            switch (seconds) {
                // uint.MaxValue is the no-data marker and becomes null.
                case uint.MaxValue:
                    return null;
                default:
                    var ts = TimeSpan.FromSeconds(seconds);
                    return Convert.ToUInt32(ts.Hours + ts.Days * HOURS_PER_DAY);
            }
        }

        private static uint? ConvertSecondsToMinutes(uint seconds) {
            switch (seconds) {
                case uint.MaxValue:
                    return null;
                default:
                    var ts = TimeSpan.FromSeconds(seconds);
                    // Whole minutes, with seconds truncated: 3725 s is 1 h 2 min 5 s, so 2 + 60 =
                    // 62.
                    return Convert.ToUInt32(ts.Minutes + ts.Hours * MINUTES_PER_HOUR + ts.Days * HOURS_PER_DAY * MINUTES_PER_HOUR);
            }
        }

        /// <summary>
        /// Picks the largest unit that is non-zero: 90000 s gives days, 3600 s gives hours, and
        /// anything under an hour gives minutes.
        /// </summary>
        private static string GetSuitableTimeUnit(uint seconds) {
            TimeSpan ts = TimeSpan.FromSeconds(seconds);
            if (ts.Days > 0) {
                return DiagnosticsTextResource.Unit.Days;
            }
            if (ts.Hours > 0) {
                return DiagnosticsTextResource.Unit.Hours;
            }
            return DiagnosticsTextResource.Unit.Minutes;
        }

        /// <summary>
        /// Returns only the TimeSpan component for the unit, so 90000 s in days gives 1 and the
        /// extra hour is dropped. Because hours are chosen only when Days is 0, the hour and minute
        /// components then equal the totals.
        /// </summary>
        private static uint? ConvertSecondsToGivenUnit(uint seconds, string unit) {
            switch (seconds) {
                case uint.MaxValue:
                    return null;
                default:
                    var ts = TimeSpan.FromSeconds(seconds);
                    if (unit.Equals(DiagnosticsTextResource.Unit.Days)) {
                        return Convert.ToUInt32(ts.Days);
                    }
                    if (unit.Equals(DiagnosticsTextResource.Unit.Hours)) {
                        return Convert.ToUInt32(ts.Hours);
                    }
                    return Convert.ToUInt32(ts.Minutes);
            }
        }
    }
}
