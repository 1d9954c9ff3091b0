using System;
using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using Xunit;

namespace Tests.ActivitiesExecutor
{
    public class StateMachineTests
    {
        [Fact]
        public void UnknownActivityIsRejected()
        {
            var machine = new StateMachine();
            machine.AddTransition("a", new Transition(new TestActivity("A", new List<string>(), () => new SuccessPurpose())));

            Assert.Throws<ArgumentException>(() => machine.ModifyTransition("a", TransitionType.OnSuccess, "missing"));
            machine.StartActivityId = "missing";
            Assert.Throws<ArgumentException>(() => new TestExecutor(machine));
            Assert.Throws<ArgumentException>(() => machine.GetNextActivity("a", TransitionType.OnSuccess));
        }

        [Fact]
        public void MachineWithoutStartActivityIsRejected()
        {
            var machine = new StateMachine();
            machine.AddTransition("a", new Transition(new TestActivity("A", new List<string>(), () => new SuccessPurpose())));

            Assert.Throws<ArgumentException>(() => new TestExecutor(machine));
        }
    }
}
