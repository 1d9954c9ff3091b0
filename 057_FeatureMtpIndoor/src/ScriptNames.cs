/// <summary>
/// Script ids that the device's feature description names for the MTP indoor scripts.
/// </summary>
internal static class ScriptNames
{
    public const string ScriptId_Read_MtpIndoor = nameof(ScriptId_Read_MtpIndoor);
    public const string ScriptId_Read_MtpIndoor_notes = nameof(ScriptId_Read_MtpIndoor_notes);
    public const string ScriptId_Write_MtpIndoor_HW = nameof(ScriptId_Write_MtpIndoor_HW);
    public const string ScriptId_Write_MtpIndoor_SW = nameof(ScriptId_Write_MtpIndoor_SW);
    public const string ScriptId_Write_MtpIndoor_SW_notes = nameof(ScriptId_Write_MtpIndoor_SW_notes);
}
