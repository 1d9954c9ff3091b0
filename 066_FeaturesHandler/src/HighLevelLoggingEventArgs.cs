using System;
using NetworkLayout;

/// <summary>
/// What a feature's read, write or reset did on a device, for the log shown to the user.
/// </summary>
public class HighLevelLoggingEventArgs : EventArgs
{
    /// <summary>
    /// The section (feature set) the feature belongs to.
    /// </summary>
    public string FeatureSet { get; set; }

    public string FeatureName { get; set; }

    public bool Succes { get; set; }

    public CommunicationState State { get; set; }

    public NetworkAddress Addr { get; set; }

    public DateTime TimeStamp { get; set; }
}
