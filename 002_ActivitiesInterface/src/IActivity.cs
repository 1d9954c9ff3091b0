using System;

namespace ActivitiesInterface
{
    /// <summary>
    /// A workflow step as the executor sees it: it runs, can be told to stop, and reports its
    /// outcome through Done.
    /// </summary>
    public interface IActivity
    {
        string Name { get; }

        void Run();

        void Terminate();

        event EventHandler<StateEventArgs> Done;

        event EventHandler<LoggableEventArgs> LoggableEvent;
    }
}
