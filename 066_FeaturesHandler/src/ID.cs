/// <summary>
/// Script ids the feature plug-ins answer to.
/// </summary>
internal static class ID
{
    /// <summary>
    /// The coded light randomize script of feature version 1.
    /// </summary>
    internal const string SCRIPT_COMMAND_CLRAN_SET_PARAMETERS_VERSION_1 = "V1";
}
