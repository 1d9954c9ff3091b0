/// <summary>
/// Plain data holders with settable properties and no logic; SceneData carries one channel's scene
/// preset as the scene feature reads it from or writes it to a node.
/// </summary>
internal class SceneData
{
    /// <summary>
    /// The scene feature accepts only 0 to 86 here and stores the value shifted into bits 1-7 of a
    /// single byte.
    /// </summary>
    internal int Level { get; set; }
    internal bool EnableDaylight { get; set; }
    internal bool OverrideDaylight { get; set; }
}

internal class ChannelConfig
{
    internal int ChannelLevel { get; set; }
    internal int ChannelFade { get; set; }
    internal int ChannelDelay { get; set; }
    internal int ChannelHold { get; set; }
    internal bool ChannelEnabled { get; set; }
    internal int ChannelPriority { get; set; }
    internal int ChannelGroup { get; set; }
    internal int ChannelMode { get; set; }
}

internal class ControlStatus
{
    internal int Value { get; set; }
    internal bool IsOn { get; set; }
    internal bool IsReady { get; set; }
    internal bool IsBusy { get; set; }
    internal int Count { get; set; }
    internal bool IsError { get; set; }
}
