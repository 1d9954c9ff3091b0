/*
 * Reads and writes per-channel scene presets on a node by queueing actions that use memory bank
 * 0x6410 and a command entry in bank 0x6402. For each channel, a preset-channel-settings command
 * first selects the channel and scene. The two configuration bytes at addresses 4 and 5 are then
 * read or written. Read replies are collected in a shared buffer and turned into one row per
 * channel in the feature's scene table, which both queue methods clear before queueing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using FeaturesHandler.Activity;
using FeaturesHandler.Export.Feature;
using FeaturesHandler.Scripts;
using NetworkLayout;
using Utility;
using static Utility.FeatureSet;
using DataRow = System.Data.DataRow;

internal class ActiLumeSceneFeature : FeatureScript
{
    internal const string ScriptId = nameof(ActiLumeSceneFeature);

    #region Constants
    private const int NUMBER_OF_CHANNELS = 5;
    private const ushort PRESET_CHANNEL_SETTINGS_MB = 0x6410;
    private const byte BASIC_PRESET_CONFIGURATION = 4;
    private const byte EXTENDED_PRESET_CONFIGURATION = 5;
    private const ushort CONTROLS_COMMAND_ENTRY_MB = 0x6402;
    private const byte PRESET_CHANNEL_SETTINGS_CMD = 0x74;

    #endregion

    #region Variables

    /// <summary>
    /// When false, QueueSceneDataActions writes only the first four channels instead of all five.
    /// </summary>
    private readonly bool _fullFunctionality;

    /// <summary>
    /// Holds a partly read channel between its address-4 and address-5 replies; it is reset by
    /// QueueSceneActions and after each committed row.
    /// </summary>
    private SceneData _valuesReadBuffer;

    #endregion Variables

    #region Constructor

    internal ActiLumeSceneFeature(ICommunicationManager commManager, bool fullFunctionality)
            : base(commManager, null)
    {
        _fullFunctionality = fullFunctionality;

        // The column order must match the object array built in AddSceneSettingsRow, because rows
        // are added by position.
        var sceneSettings = new System.Data.DataTable();
        sceneSettings.Columns.Add(ActiLumeScene.GroupEnableDaylight, typeof(bool));
        sceneSettings.Columns.Add(ActiLumeScene.GroupOverrideDaylight, typeof(bool));
        sceneSettings.Columns.Add(ActiLumeScene.GroupDimLevel, typeof(int));
        FeatureData.Add(ActiLumeScene.Values, sceneSettings);
    }

    #endregion Constructor

    #region Methods

    #region Implementation of abstract methods

    public override List<UInt16> UsedMemoryBanks()
    {
        return new List<UInt16> { PRESET_CHANNEL_SETTINGS_MB };
    }

    #endregion Implementation of abstract methods

    #region Public methods

    internal void QueueSceneActions(int sceneNumber, NetworkNode node)
    {
        var sceneData = ActiLumeScene.Values;
        // Clearing first keeps rows from an earlier run from mixing with the rows this read
        // produces.
        FeatureData[sceneData].Clear();

        _valuesReadBuffer = new SceneData();

        var actions = new List<Action>();

        for (var channel = 0; channel < NUMBER_OF_CHANNELS; channel++)
        {
            // Copied on each iteration because the lambdas run later and would otherwise all see
            // the loop variable's final value of 5.
            var ch = channel + 1;
            actions.Add(() => SelectChannelScene(ch, sceneNumber, node));
            actions.Add(() => ReadSceneSettings(node));
        }
        QueueActions(actions, sceneData, ReadWriteStatus.Read, node);
    }

    internal void QueueSceneDataActions(List<SceneData> sceneData, int sceneNumber, NetworkNode node)
    {
        if (null == sceneData)
            throw new ArgumentNullException(@"sceneData");

        if (sceneData.Count != NUMBER_OF_CHANNELS)
            throw new ArgumentException(string.Format(Strings.ScriptMessage4, NUMBER_OF_CHANNELS));

        // Only levels 0 to 86 pass. The level is later shifted left one bit into a byte, so 86
        // becomes 172.
        if (sceneData.Any(d => d.Level < 0 || d.Level > 86))
            throw new ArgumentException(string.Format(Strings.ScriptMessage6, @"sceneData.GroupStateId", @"[1-86]"));

        var sceneDataDetails = ActiLumeScene.Values;
        FeatureData[sceneDataDetails].Clear();

        var actions = new List<Action>();

        // With full functionality the loop covers channels 1 to 5. Otherwise chEnd is 4, so the
        // fifth entry of sceneData is validated but not written.
        int chStart = 0,
            chEnd = _fullFunctionality ? NUMBER_OF_CHANNELS : BASIC_PRESET_CONFIGURATION;

        for (var channel = chStart; channel < chEnd; channel++)
        {
            var thisSceneData = sceneData[channel];
            var ch = channel + 1;
            actions.Add(() => SelectChannelScene(ch, sceneNumber, node));
            actions.Add(() => WriteChannelSceneSettings(thisSceneData, ch, sceneNumber, node));
        }
        QueueActions(actions, sceneDataDetails, ReadWriteStatus.Write, node);
    }

    internal void QueueSceneParameters(int sceneNumber, NetworkNode node)
    {
        var controlsData = ActiLumeScene.Values;
        // The cast keeps only the low eight bits of sceneNumber, so 300 would be sent as 44.
        var parameters = new byte[] { (byte)sceneNumber, 0x02 };
        QueueAction(() => WriteCommandEntry(CONTROLS_COMMAND_ENTRY_MB, PRESET_CHANNEL_SETTINGS_CMD, parameters, node, true), controlsData, ReadWriteStatus.Read, node);
    }

    #endregion Public methods

    #region Private methods

    /// <summary>
    /// Adds the new reading data
    /// </summary>
    /// <param name="actiLumeSceneData">Scene settings data</param>
    private void AddSceneSettingsRow(SceneData actiLumeSceneData)
    {
        var rows = FeatureData[ActiLumeScene.Values].Rows;
        rows.Add(new object[] { actiLumeSceneData.EnableDaylight, actiLumeSceneData.OverrideDaylight, actiLumeSceneData.Level });
    }

    private void ReadSceneSettings(NetworkNode node)
    {
        // Both reads report to ReadSceneSettingsComplete. The row is committed only when the
        // address-5 reply arrives, so the address-4 reply for the same channel must be handled
        // first.
        ReadMemoryBank(PRESET_CHANNEL_SETTINGS_MB, BASIC_PRESET_CONFIGURATION, 1, ReadSceneSettingsComplete, node);
        ReadMemoryBank(PRESET_CHANNEL_SETTINGS_MB, EXTENDED_PRESET_CONFIGURATION, 1, ReadSceneSettingsComplete, node);
    }

    private void WriteChannelSceneSettings(SceneData actiLumeSceneData, int group, int sceneNumber, NetworkNode node)
    {
        byte enableDaylight;
        if (actiLumeSceneData.EnableDaylight)
            enableDaylight = 0x01;
        else
            enableDaylight = 0x00;
        var overrideDaylight = (byte)((actiLumeSceneData.OverrideDaylight ? 0x01 : 0x00));
        // Packs the level into bits 1-7 and the daylight flag into bit 0: level 85 with daylight
        // on gives (85 << 1) | 1 = 171.
        var groupState = (byte)(actiLumeSceneData.Level << 1);
        byte[] actiLumeGroupZentevikSceneParameters = new byte[] {(byte) group, (byte) sceneNumber, 0x01};
        byte[] basicPresetConfiguration = { (byte)(enableDaylight | groupState) };
        byte[] extendedPresetConfiguration = { overrideDaylight };
        // Selects the group and scene with 0x01 as the third parameter, where SelectChannelScene
        // sends 0x00; the memory writes below follow this command.
        WriteCommandEntry(CONTROLS_COMMAND_ENTRY_MB, PRESET_CHANNEL_SETTINGS_CMD, actiLumeGroupZentevikSceneParameters, node, true);
        // Both addresses are written between one unlock and lock so the pair goes out together.
        UnlockMemoryBank(PRESET_CHANNEL_SETTINGS_MB, node);
        WriteMemoryBank(PRESET_CHANNEL_SETTINGS_MB, BASIC_PRESET_CONFIGURATION, basicPresetConfiguration, node);
        WriteMemoryBank(PRESET_CHANNEL_SETTINGS_MB, EXTENDED_PRESET_CONFIGURATION, extendedPresetConfiguration, node);
        LockMemoryBank(PRESET_CHANNEL_SETTINGS_MB, node);
    }

    private void ReadSceneSettingsComplete(CommunicationMessage message)
    {
        if (message.Addr == BASIC_PRESET_CONFIGURATION)
        {
            var data = message.Data[0];
            // Reverses the packing in WriteChannelSceneSettings: the byte 171 (0xAB) gives level
            // 85 with daylight enabled.
            _valuesReadBuffer.Level = (data & 0xFE) >> 1;
            _valuesReadBuffer.EnableDaylight = (data & 0x01) == 0x01;
        }
        else if (message.Addr == EXTENDED_PRESET_CONFIGURATION)
        {
            var data = message.Data[0];
            _valuesReadBuffer.OverrideDaylight = (data & 0x01) == 0x01;
            // Address 5 is the last byte read for a channel, so the row is added here and a fresh
            // buffer is started for the next channel.
            AddSceneSettingsRow(_valuesReadBuffer);
            _valuesReadBuffer = new SceneData();
        }
    }

    private void SelectChannelScene(int group, int sceneNumber, NetworkNode node)
    {
        // Group and scene are cast to bytes, so only their low eight bits are sent.
        var sceneSettingsParametersToWrite = new byte[] { (byte)group, (byte)sceneNumber, 0x00 };
        WriteCommandEntry(CONTROLS_COMMAND_ENTRY_MB, PRESET_CHANNEL_SETTINGS_CMD, sceneSettingsParametersToWrite, node, true);
    }
    
    #endregion Private methods

    #endregion Methods
}
