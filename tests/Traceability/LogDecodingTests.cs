using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using FeaturesHandler;
using Traceability;
using Utility;
using Xunit;

namespace Tests.Traceability
{
    /// <summary>
    /// The licence's order number turned into the user id a session writes, and a log read from a
    /// device turned into the records shown, by the facade controller's own conversions.
    /// </summary>
    public class LogDecodingTests
    {
        private static object Call(string method, object argument)
        {
            try
            {
                return typeof(FacadeTraceabilityController).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(new FacadeTraceabilityController(), new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private static TraceabilityFormData Decode(params TraceabilityRecord[] records)
        {
            var data = new TraceabilityData { SessionCount = 5, InternalTimeCode = 9 };
            data.TraceabilityRecords.Clear();
            data.TraceabilityRecords.AddRange(records);
            return (TraceabilityFormData)Call("ConvertToFormData", data);
        }

        [Theory]
        [InlineData("1234567/89", "1234567/89")]
        [InlineData("1234567", "1234567")]
        [InlineData("a42", "A42")]
        [InlineData("E12345", "12345")]
        public void AnOrderNumberWrittenInASessionIsReadBackFromTheLog(string orderNumber, string shown)
        {
            var userId = (long)Call("ConvertOrderString", orderNumber);

            var record = Decode(new TraceabilityRecord { ProgrammerId = 1, UserId = userId, SessionTimeStamp = 1 }).TraceabilityRecords.Single();

            Assert.Equal(shown, ((TraceabilityKnownRecord)record).OrderInformation.ToString());
        }

        [Theory]
        [InlineData("", typeof(FormatException))]
        [InlineData("12/3/4", typeof(FormatException))]
        [InlineData("E", typeof(FormatException))]
        [InlineData("-12", typeof(FormatException))]
        [InlineData("134217728", typeof(ArgumentOutOfRangeException))]
        [InlineData("12/4096", typeof(ArgumentOutOfRangeException))]
        [InlineData("a17179869184", typeof(ArgumentOutOfRangeException))]
        public void AnOrderNumberNoUserIdCanHoldIsRefused(string orderNumber, Type error)
        {
            // The licence stand-in gives no order number: the empty one.
            Assert.Throws(error, () => Call("ConvertOrderString", orderNumber));
        }

        [Fact]
        public void ALogReadsAsKnownEmptyAndUnknownRecordsWithoutTheLastEmptyOne()
        {
            var time = new DateTime(2024, 5, 6, 7, 8, 0);

            var form = Decode(
                new TraceabilityRecord
                {
                    ProgrammerId = (int)TraceabilityProgrammerType.ProgramOTP, InterfaceId = (int)TraceabilityInterfaceType.Other,
                    UserId = (long)Call("ConvertOrderString", "1234567/89"), ProgrammerVersionMajor = 1, ProgrammerVersionMinor = 2,
                    ProgrammerVersionMicro = 3, ProgrammerVersionUpdate = 4, SessionTimeStamp = (int)OrderIdCodec.ToTimestampMinutes(time)
                },
                new TraceabilityRecord(),
                new TraceabilityRecord { InterfaceId = 77, SessionTimeStamp = 7 },
                new TraceabilityRecord { ProgrammerId = 200, InterfaceId = 1, SessionTimeStamp = 8 },
                new TraceabilityRecord());

            Assert.Equal(5, form.SessionCount);
            Assert.Equal(9, form.LastUnknownConfigurationTimeStamp);
            Assert.Equal(4, form.TraceabilityRecords.Count);
            var known = (TraceabilityKnownRecord)form.TraceabilityRecords[0];
            Assert.Equal(TraceabilityProgrammerType.ProgramOTP, known.ProgrammerType);
            Assert.Equal(TraceabilityInterfaceType.Other, known.InterfaceType);
            Assert.Equal("1234567/89", known.OrderInformation.ToString());
            Assert.True(known.OrderInformation.ValidOrderIds);
            Assert.Equal(new SimpleVersion(1, 2, 3, 4), known.ProgrammerVersionNumber);
            Assert.Equal(time, known.SessionTimeStamp);
            Assert.IsType<TraceabilityEmptyRecord>(form.TraceabilityRecords[1]);
            var unknown = (TraceabilityUnknownRecord)form.TraceabilityRecords[2];
            Assert.Equal(TraceabilityInterfaceType.Unknown, unknown.InterfaceType);
            Assert.Equal(7, unknown.UnknownConfigurationTimeStamp);
            var noOrder = (TraceabilityKnownRecord)form.TraceabilityRecords[3];
            Assert.Equal(TraceabilityProgrammerType.Unknown, noOrder.ProgrammerType);
            Assert.Equal(TraceabilityInterfaceType.Bootloader, noOrder.InterfaceType);
            Assert.False(noOrder.OrderInformation.ValidOrderIds);
        }
    }
}
