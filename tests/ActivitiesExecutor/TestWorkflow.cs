using System;
using System.Collections.Generic;
using System.Threading;
using ActivitiesExecutor;
using ActivitiesInterface;

namespace Tests.ActivitiesExecutor
{
    /// <summary>Content whose UserAction setter raises StorageChangedEvent, as the storage does.</summary>
    internal class TestContent : IActivityContent
    {
        private UserAction _userAction;
        private EventHandler _storageChanged;

        public readonly ManualResetEventSlim Waiting = new ManualResetEventSlim();

        public UserAction UserAction
        {
            get { return _userAction; }
            set { _userAction = value; _storageChanged?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler StorageChangedEvent
        {
            add { _storageChanged += value; Waiting.Set(); }
            remove { _storageChanged -= value; }
        }

        public bool EarlierActivityFailed { get; set; }
    }

    /// <summary>Ends with a fixed purpose, or waits for the user first.</summary>
    internal class TestActivity : Activity
    {
        private readonly string _name;
        private readonly Func<IMessagePurpose> _purpose;
        private readonly List<string> _ran;
        private readonly bool _wait;

        public TestActivity(string name, List<string> ran, Func<IMessagePurpose> purpose, IActivityContent content = null, bool waitForUser = false)
            : base(content ?? new TestContent(), waitForUser)
        {
            _name = name;
            _ran = ran;
            _purpose = purpose;
            _wait = waitForUser;
        }

        public override string Name => _name;

        protected override void ResetActivity() { }

        protected override void RunActivity()
        {
            lock (_ran) _ran.Add(_name);
            if (_wait && _purpose == null)
                FinishAsUnsuccessful();
            else
            {
                if (_wait) WaitForUserToCompleteInteraction();
                InvokeDone(_purpose());
            }
        }
    }

    internal class TestExecutor : Executor
    {
        public TestExecutor(StateMachine machine) : base(machine) { }

        protected override void SetExecutionDoneReason()
        {
            ExecutionDone = ExecutionDone.Completed;
        }

        /// <summary>Waits for Done and gives its reason.</summary>
        public ExecutionDone? WaitDone(Action start)
        {
            ExecutionDone? reason = null;
            using (var done = new ManualResetEventSlim())
            {
                Done += (s, e) => { reason = e.ExectionDoneReason; done.Set(); };
                start();
                done.Wait(TimeSpan.FromSeconds(10));
            }
            return reason;
        }
    }
}
