using CommLayer;
using CommLayerInterface;

namespace Traceability
{
    /// <summary>
    /// Chooses how the log is written for the current communication type: through the feature
    /// handler's facade where it serves that type, else not at all.
    /// </summary>
    internal static class ProgrammerFactory
    {
        internal static ProgrammerBase CreateProgrammer(ICommunicationManager commManager)
        {
            // The facade accepts only a local connection and refuses any other type.
            switch (commManager.CurrentCommType)
            {
                case CommType.Local:
                    return new FacadeTraceabilityController();
                default:
                    return new NullTraceabilityHandler();
            }
        }
    }
}
