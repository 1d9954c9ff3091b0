using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using ActivitiesInterface;
using DevLayer.Activity;
using NfcReaderLibrary;
using Xunit;

namespace Tests.DevLayer
{
    [Collection("CommunicationManager")]
    public class WaitActivityTests : DevLayerTest
    {
        public static IEnumerable<object[]> WaitForDevice()
        {
            yield return new object[] { new Func<Content, WaitForDeviceActivityBase>(c => new WaitForDeviceActivity(c, false)) };
            yield return new object[] { new Func<Content, WaitForDeviceActivityBase>(c => new WaitForDeviceToStartActivity(c, false)) };
            yield return new object[] { new Func<Content, WaitForDeviceActivityBase>(c => new WaitForDeviceToReadActivity(c, false)) };
        }

        public static IEnumerable<object[]> WaitForLeave()
        {
            yield return new object[] { new Func<Content, WaitForDeviceActivityBase>(c => new DoneAndWaitForDeviceLeaveActivity(c, false)) };
            yield return new object[] { new Func<Content, WaitForDeviceActivityBase>(c => new DoneAndWaitForDeviceToStartActivity(c, false)) };
        }

        /// <summary>
        /// Starts the activity, which keeps waiting until the tag comes or goes or the user answers.
        /// </summary>
        private BlockingCollection<IMessagePurpose> Start(WaitForDeviceActivityBase activity, List<string> log)
        {
            var done = new BlockingCollection<IMessagePurpose>();
            activity.Done += (s, e) => done.Add(e.Purpose);
            activity.LoggableEvent += (s, e) => log.Add(e.Message);
            Task.Run(() => activity.Run());
            return done;
        }

        private IMessagePurpose AnswerUntilDone(BlockingCollection<IMessagePurpose> done, UserAction action)
        {
            IMessagePurpose purpose;
            while (!done.TryTake(out purpose, 50))
                Content.Answer(action);
            return purpose;
        }

        [Theory]
        [MemberData(nameof(WaitForDevice))]
        public void WaitsForATagAndLogsItsChipId(Func<Content, WaitForDeviceActivityBase> activity)
        {
            UseNfc();
            var tag = ReaderLibrary.Tag;
            ReaderLibrary.Tag = null;
            var log = new List<string>();

            var done = Start(activity(Content), log);
            Assert.False(done.TryTake(out _, 200));
            ReaderLibrary.Tag = tag;

            Assert.IsType<SuccessPurpose>(Next(done));
            Assert.Equal(new[] { "hf20524 " + TagUid }, log);

            ReaderLibrary.Tag = null;
            Assert.IsType<CancelPurpose>(AnswerUntilDone(Start(activity(Content), log), UserAction.Cancel));
        }

        [Theory]
        [MemberData(nameof(WaitForLeave))]
        public void WaitsUntilTheTagLeaves(Func<Content, WaitForDeviceActivityBase> activity)
        {
            UseNfc();
            var log = new List<string>();

            var done = Start(activity(Content), log);
            Assert.False(done.TryTake(out _, 200));
            ReaderLibrary.Tag = null;

            Assert.IsType<SuccessPurpose>(Next(done));
        }

        [Fact]
        public void TheUserCanSkipWaitingForTheTagToLeave()
        {
            UseNfc();

            var done = Start(new DoneAndWaitForDeviceLeaveActivity(Content, false), new List<string>());

            Assert.IsType<CancelPurpose>(AnswerUntilDone(done, UserAction.Skip));
        }
    }
}
