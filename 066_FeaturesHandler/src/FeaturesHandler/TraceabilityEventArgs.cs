/*
 * Event data carrying whether one traceability step succeeded, fixed at construction.
 */
using System;


namespace FeaturesHandler
{
    public class TraceabilityEventArgs : EventArgs
    {
        public TraceabilityEventArgs(bool success)
        {
            Success = success;
        }

        public bool Success { get; private set; }
    }
}
