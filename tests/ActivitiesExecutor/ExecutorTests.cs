using System;
using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using Xunit;

namespace Tests.ActivitiesExecutor
{
    public class ExecutorTests
    {
        private readonly List<string> _ran = new List<string>();

        private TestActivity Ends<T>(string name) where T : IMessagePurpose, new()
        {
            return new TestActivity(name, _ran, () => new T());
        }

        [Fact]
        public void RunFollowsSuccessToTheFinalActivity()
        {
            var machine = new StateMachine();
            machine.AddTransition("a", new Transition(Ends<SuccessPurpose>("A")) { OnSuccess = "b" });
            machine.AddTransition("b", new Transition(Ends<SuccessPurpose>("B")));
            machine.StartActivityId = "a";
            machine.FinalActivitiesIds = new List<string> { "b" };
            var executor = new TestExecutor(machine);

            Assert.Equal(ExecutionDone.Completed, executor.WaitDone(executor.Start));
            Assert.Equal(new[] { "A", "B" }, _ran);
            // Start and end of both activities are traced.
            Assert.Equal(4, executor.ActivityTrace.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Length);
        }

        [Theory]
        [InlineData(typeof(FailurePurpose), "Failed")]
        [InlineData(typeof(CancelPurpose), "Canceled")]
        [InlineData(typeof(SkipPurpose), "Skipped")]
        [InlineData(typeof(RetryPurpose), "Retried")]
        public void EachOutcomeFollowsItsOwnTransition(Type purpose, string expected)
        {
            var machine = new StateMachine();
            machine.AddTransition("a", new Transition(new TestActivity("A", _ran, () => (IMessagePurpose)Activator.CreateInstance(purpose))));
            var targets = new Dictionary<string, TransitionType>
            {
                { "Succeeded", TransitionType.OnSuccess }, { "Failed", TransitionType.OnFailure },
                { "Canceled", TransitionType.OnCancel }, { "Skipped", TransitionType.OnSkip }, { "Retried", TransitionType.OnRetry },
            };
            foreach (var target in targets)
                machine.AddTransition(target.Key, new Transition(Ends<SuccessPurpose>(target.Key)));
            foreach (var target in targets)
                machine.ModifyTransition("a", target.Value, target.Key);
            machine.StartActivityId = "a";
            machine.FinalActivitiesIds = new List<string>(targets.Keys);
            var executor = new TestExecutor(machine);

            Assert.Equal(ExecutionDone.Completed, executor.WaitDone(executor.Start));
            Assert.Equal(new[] { "A", expected }, _ran);
        }

        [Fact]
        public void ShutdownEndsARunningMachineThroughTheShutdownActivity()
        {
            var content = new TestContent();
            var machine = new StateMachine();
            machine.AddTransition("a", new Transition(new TestActivity("A", _ran, () => new SuccessPurpose(), content, true)) { OnSuccess = "b" });
            machine.AddTransition("b", new Transition(Ends<SuccessPurpose>("B")));
            machine.AddTransition("stop", new Transition(Ends<SuccessPurpose>("Stop")));
            machine.StartActivityId = "a";
            machine.FinalActivitiesIds = new List<string> { "b", "stop" };
            machine.ShutdownActivityId = "stop";
            var executor = new TestExecutor(machine);

            var reason = executor.WaitDone(() =>
            {
                executor.Start();
                content.Waiting.Wait(TimeSpan.FromSeconds(10));
                executor.Shutdown();
            });

            // The window's chain of executors ends only on Shutdown.
            Assert.Equal(ExecutionDone.Shutdown, reason);
            Assert.Equal(new[] { "A", "Stop" }, _ran);
        }

        [Fact]
        public void UserAnswerHandsAFailedActivityOn()
        {
            var content = new TestContent();
            var machine = new StateMachine();
            machine.AddTransition("a", new Transition(new TestActivity("A", _ran, null, content, true)) { OnFailure = "failed", OnSkip = "skipped" });
            machine.AddTransition("failed", new Transition(Ends<SuccessPurpose>("Failed")));
            machine.AddTransition("skipped", new Transition(Ends<SuccessPurpose>("Skipped")));
            machine.StartActivityId = "a";
            machine.FinalActivitiesIds = new List<string> { "failed", "skipped" };
            var executor = new TestExecutor(machine);

            var reason = executor.WaitDone(() =>
            {
                executor.Start();
                content.Waiting.Wait(TimeSpan.FromSeconds(10));
                content.UserAction = UserAction.FailureOk;
            });

            Assert.Equal(ExecutionDone.Completed, reason);
            Assert.Equal(new[] { "A", "Skipped" }, _ran);
            Assert.True(content.EarlierActivityFailed);
        }
    }
}
