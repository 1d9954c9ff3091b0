using CommLayerInterface;
using FeaturesHandler.Scripts.ActiLume;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Linq;
using Utility;

internal class ActiLumeWiredSceneScript : FeatureGenerics.Scripts.FeatureScript
{
    internal const string ScriptId = nameof(ActiLumeWiredSceneScript);

    #region Fields

    /// <summary>
    /// This count controls the loop sizes and the exact number of entries QueueSceneDataWrites
    /// requires.
    /// </summary>
    private const int NUMBER_OF_CHANNELS = 5;

    private const ushort PRESET_CHANNEL_SETTINGS_MB = 25668;
    private const byte PRESET_CONFIGURATION = 0x04;
    private const ushort CONTROLS_COMMAND_ENTRY_MB = 25661;
    private const byte PRESET_CHANNEL_SETTINGS_CMD = 0x74;
    private const int VM_DIM_BEHAVIOR_AUTO = 0;
    private const int VM_DIM_BEHAVIOR_IGNORE = 1;
    private const int VM_DIM_BEHAVIOR_MANUAL = 2;
    private const int MB_DIM_BEHAVIOR_AUTO = 0xFE;
    private const int MB_DIM_BEHAVIOR_IGNORE = 0xFF;

    private readonly bool _fullFunctionality;

    private ActiLumeWiredSceneData _valuesReadBuffer;

    #endregion Fields

    #region Constructors

    internal ActiLumeWiredSceneScript(CommLayer.ICommunicationManager commManager, bool fullFunctionality)
        : base(commManager, null)
    {
        _fullFunctionality = fullFunctionality;

        System.Data.DataTable table = new System.Data.DataTable();

        // The column order must match the argument order in AddSceneValuesRow.
        table.Columns.Add(FeatureSet.ActiLumeWiredScene.GroupDimBehavior, typeof(int));
        table.Columns.Add(FeatureSet.ActiLumeWiredScene.GroupDimLevel, typeof(int));

        FeatureData.Add(FeatureSet.ActiLumeWiredScene.Values, table);
    }

    #endregion Constructors

    #region Public Methods

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>
        {
            PRESET_CHANNEL_SETTINGS_MB
        };
    }

    #endregion Public Methods

    #region Internal Methods

    internal void QueueSceneWrites(int sceneNumber, NetworkNode node)
    {
        // The buffer is reset before a read run so that values left from an earlier run cannot end
        // up in a row.
        _valuesReadBuffer = new ActiLumeWiredSceneData();

        string name = FeatureSet.ActiLumeWiredScene.Values;
        // The table is cleared so the rows come only from this run, giving one row per channel
        // when all reads succeed.
        FeatureData[name].Clear();

        List<Action> actionQueue = new List<Action>();
        for (int channel = 0; channel < NUMBER_OF_CHANNELS; channel++)
        {
            int tmpChannel = channel + 1; // need tmpChannel to save the current channel here, because the for loop increases it even before the anonymous method can be called
            int tmpSceneNumber = sceneNumber;
            NetworkNode tmpNode = node;
            actionQueue.Add(() => EnablePresetMode(tmpChannel, tmpSceneNumber, tmpNode));
            // The channel must be selected before the read. The two actions are queued as a pair
            // for each channel, and the order within the pair must not be swapped.
            actionQueue.Add(() => StartProcessActiLumeWiredSceneValues(tmpNode));
        }
        const CommLayerInterface.ReadWriteStatus status = ReadWriteStatus.Read;
        QueueActions(actionQueue, name, status, node);
    }

    internal void QueueSceneDataWrites(List<ActiLumeWiredSceneData> sceneData, int sceneNumber, NetworkNode node)
    {
        // check to avoid null exceptions or bad array indices
        if (sceneData == null) { throw new ArgumentNullException(nameof(sceneData)); }

        // All five entries must be given even when only the first is written. This keeps the
        // indexing below in range.
        if (sceneData.Count != NUMBER_OF_CHANNELS) { throw new ArgumentException(string.Format(FeaturesHandler.Scripts.Strings.ScriptMessage4, NUMBER_OF_CHANNELS)); }

        // allow only values 0-2 for the dim behavior
        if (sceneData.Any(d => d.DimBehavior < 0x00 || d.DimBehavior > 0x02)) { throw new ArgumentException(string.Format(FeaturesHandler.Scripts.Strings.ScriptMessage6, nameof(ActiLumeWiredSceneData.DimBehavior), 0x02)); }

        // allow only values 0-100 for the group dim level
        if (sceneData.Any(d => d.GroupDimLevel < 0x00 || d.GroupDimLevel > 0x64)) { throw new ArgumentException(string.Format(FeaturesHandler.Scripts.Strings.ScriptMessage6, nameof(ActiLumeWiredSceneData.GroupDimLevel), 0x64)); }

        string name = FeatureSet.ActiLumeWiredScene.Values;
        FeatureData[name].Clear();

        List<Action> actionQueue = new List<Action>();
        // With limited functionality only channel 1 is written, taken from sceneData[0]. The other
        // entries are still validated but not sent.
        var channelsToWrite = (_fullFunctionality) ? NUMBER_OF_CHANNELS : 1; // only one channel if full functionality is disabled!
        for (int channel = 0; channel < channelsToWrite; channel++)
        {
            int tmpChannel = channel + 1; // need tmpChannel to save the current channel here, because the for loop increases it even before the first action can be called
            // The element is captured now, so a later change to the list does not alter what gets
            // written. Changes made to the object itself would still be seen.
            ActiLumeWiredSceneData thisSceneData = sceneData[channel];
            int tmpSceneNumber = sceneNumber;
            NetworkNode tmpNode = node;
            actionQueue.Add(() => EnablePresetMode(tmpChannel, tmpSceneNumber, tmpNode));
            actionQueue.Add(() => WriteScene(thisSceneData, tmpChannel, tmpSceneNumber, tmpNode));
        }
        const CommLayerInterface.ReadWriteStatus status = ReadWriteStatus.Write;
        QueueActions(actionQueue, name, status, node);
    }

    internal void SendSceneCommand(int sceneNumber, NetworkNode node)
    {
        string name = FeatureSet.ActiLumeWiredScene.Values;
        NetworkNode tmpNode = node;
        QueueAction(() => WriteLightScene(sceneNumber, tmpNode),name,ReadWriteStatus.SceneRecall,node);
    }

    #endregion Internal Methods

    #region Private Methods

    /// <summary>
    /// Sends a command through a communication layer to write a scene.
    /// </summary>
    /// <param name="actiLumeWiredSceneData">The values of the scene to be written</param>
    /// <param name="group">The group number the command should be sent to</param>
    /// <param name="sceneNumber">The scene number which will be recalled if the scene is called</param>
    /// <param name="node">The node the command should be sent to</param>
    private void WriteScene(ActiLumeWiredSceneData actiLumeWiredSceneData, int group, int sceneNumber, NetworkNode node)
    {
        const byte offset = 0x01;
        // A single stored byte holds both the behaviour and the level. 0xFE means auto and 0xFF
        // means ignore, and any other value is a manual level. The 0-100 range check keeps manual
        // levels clear of both markers: manual 50 is stored as 0x32, auto as 0xFE.
        byte dimValue = (actiLumeWiredSceneData.DimBehavior == VM_DIM_BEHAVIOR_AUTO) ? (byte)MB_DIM_BEHAVIOR_AUTO
            : (actiLumeWiredSceneData.DimBehavior == VM_DIM_BEHAVIOR_IGNORE) ? (byte)MB_DIM_BEHAVIOR_IGNORE
            : (byte)actiLumeWiredSceneData.GroupDimLevel;

        // The write has to sit between unlock and lock. Reordering these calls changes what the
        // device accepts.
        UnlockMemoryBank(PRESET_CHANNEL_SETTINGS_MB, node);
        WriteMemoryBank(PRESET_CHANNEL_SETTINGS_MB, offset, new[] { dimValue }, node);
        // This sends the same command as EnablePresetMode, with a last parameter of 0x01 instead
        // of 0x00. The byte must already be written to the bank before this command is sent.
        WriteCommandEntry(CONTROLS_COMMAND_ENTRY_MB, PRESET_CHANNEL_SETTINGS_CMD, new byte[] { (byte)group, (byte)sceneNumber, 0x01 }, node, true);
        LockMemoryBank(PRESET_CHANNEL_SETTINGS_MB, node);
    }

    /// <summary>
    /// Processes the wired scene value read from the device and adds it to the scene values.
    /// </summary>
    /// <param name="message">Contains data about the message received to answer the command</param>
    private void ProcessActiLumeWiredSceneValues(CommunicationMessage message)
    {
        const byte offset = 0x01;
        // Only replies for offset 0x01 are used. Replies for any other address are dropped without
        // adding a row.
        if (message.Addr != offset) { return; }

        byte rData = message.Data[0];

        // This is the reverse of the mapping in WriteScene. Auto and ignore come back with level
        // 0, so a level sent alongside them is not preserved on read-back.
        if (rData == MB_DIM_BEHAVIOR_AUTO)
        {
            _valuesReadBuffer.DimBehavior = VM_DIM_BEHAVIOR_AUTO;
            _valuesReadBuffer.GroupDimLevel = 0;
        }
        else if (rData == MB_DIM_BEHAVIOR_IGNORE)
        {
            _valuesReadBuffer.DimBehavior = VM_DIM_BEHAVIOR_IGNORE;
            _valuesReadBuffer.GroupDimLevel = 0;
        }
        else
        {
            _valuesReadBuffer.DimBehavior = VM_DIM_BEHAVIOR_MANUAL;
            _valuesReadBuffer.GroupDimLevel = rData;
        }

        // Each reply adds one row, so the table fills in the order the replies arrive. That order
        // matches channel order only if the replies come back in the order they were queued.
        AddSceneValuesRow(_valuesReadBuffer);
        // A new buffer is made so the next channel's values do not share an object with the row
        // just added.
        _valuesReadBuffer = new ActiLumeWiredSceneData();
    }

    private void AddSceneValuesRow(ActiLumeWiredSceneData actiLumeWiredSceneData)
    {
        FeatureData[FeatureSet.ActiLumeWiredScene.Values].Rows.Add(actiLumeWiredSceneData.DimBehavior, actiLumeWiredSceneData.GroupDimLevel);
    }

    /// <summary>
    /// Reads the wired scene value from the preset channel settings memory bank.
    /// </summary>
    /// <param name="node">The node the command should be sent to</param>
    private void StartProcessActiLumeWiredSceneValues(NetworkNode node)
    {
        ReadMemoryBank(PRESET_CHANNEL_SETTINGS_MB, 0x01, 0x01, ProcessActiLumeWiredSceneValues, node);
    }

    private void EnablePresetMode(int channel, int sceneNumber, NetworkNode node)
    {
        // The channel, scene number and mode byte are each cast to a byte. Values above 255 are
        // truncated, not rejected.
        var parameters = new byte[] { (byte)channel, (byte)sceneNumber, 0x00 };
        WriteCommandEntry(CONTROLS_COMMAND_ENTRY_MB, PRESET_CHANNEL_SETTINGS_CMD, parameters, node, true);
    }

    private void WriteLightScene(int sceneNumber, NetworkNode node)
    {
        // Recall uses only two parameters: the scene number and 0x02. No channel is given.
        var parameters = new byte[] { (byte)sceneNumber, 0x02 };
        WriteCommandEntry(CONTROLS_COMMAND_ENTRY_MB, PRESET_CHANNEL_SETTINGS_CMD, parameters, node, true);
    }

    #endregion Private Methods
}
