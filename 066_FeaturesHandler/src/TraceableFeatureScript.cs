using CommLayer;
using FeatureGenerics.Scripts;
using FeaturesHandler;
using NetworkLayout;
using Utility;

/// <summary>
/// Base class of the feature scripts that keep traceability data of the programmed nodes.
/// </summary>
internal abstract class TraceableFeatureScript : FeatureScript {
    internal abstract TraceabilityData Traceability {
        get;
    }

    /// <summary>
    /// timeStamp is an int, so the caller decides its unit and range.
    /// </summary>
    internal abstract void WriteTraceability (int programmerType, int interfaceType, long userId, SimpleVersion programmerVersion, int timeStamp, NetworkNode node);

    internal abstract void ProcessNode (NetworkNode node);

    /// <summary>
    /// The base class gets null as its second argument for every traceable script.
    /// </summary>
    internal TraceableFeatureScript (ICommunicationManager commManager) : base (commManager, null) {
    }
}
