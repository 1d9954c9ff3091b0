/*
 * Carries the purpose that describes how an activity finished.
 */
using System;

namespace ActivitiesInterface
{
    public class StateEventArgs : EventArgs
    {
        public IMessagePurpose Purpose { get; set; }
    }
}
