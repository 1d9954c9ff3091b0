using System;

namespace ActivitiesInterface
{
    /// <summary>
    /// The data a step shares with the user interface: the user's answer, a change notice, and
    /// whether an earlier step did not succeed.
    /// </summary>
    public interface IActivityContent
    {
        UserAction UserAction { get; set; }

        event EventHandler StorageChangedEvent;

        bool EarlierActivityFailed { get; set; }
    }
}
