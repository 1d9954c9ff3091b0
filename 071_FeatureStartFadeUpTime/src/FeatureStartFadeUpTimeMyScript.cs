using CommLayer;

/// <summary>
/// The script of the third script id: reads the value from the memory bank and writes it by a
/// command entry, as the first script does.
/// </summary>
internal class FeatureStartFadeUpTimeMyScript : ReadableMemoryBank
{
    public FeatureStartFadeUpTimeMyScript(ICommunicationManager commManager) : base(commManager) { }
}
