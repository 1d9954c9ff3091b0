using System.Collections.Concurrent;
using ActivitiesInterface;
using Xunit;

namespace Tests.FeaturesHandler
{
    internal static class ActivityRun
    {
        /// <summary>
        /// Runs the activity as the workflow does and waits until it reports its end.
        /// </summary>
        internal static IMessagePurpose Run(Activity activity)
        {
            var done = new BlockingCollection<IMessagePurpose>();
            activity.Done += (s, e) => done.Add(e.Purpose);
            activity.Run();
            Assert.True(done.TryTake(out var purpose, 10000), "the activity did not end");
            return purpose;
        }
    }
}
