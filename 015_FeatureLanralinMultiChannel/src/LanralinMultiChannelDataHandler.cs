/*
 * Moves this feature's settings between the view model, file-style FeatureData tables and the
 * device script. GetFeatureData packs the enabled flag, the active channel count and one current
 * per channel into single-column DataTables. SetFeatureData reads those tables back into a clone
 * of the current model and validates the clone. Device reads and writes run through
 * ExecuteReadWriteFunction. Data received from the device is copied into TempModel, while writes
 * are built from Model. Configuration goes to the device as one count byte followed by two bytes
 * per channel, high byte first.
 */
using CommLayerInterface;
using FeatureLanralinMultiChannel;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using System;
using System.Data;
using System.Linq;
using Utility;
using FGFSR = FeatureGenerics.FeatureGenericStrings;

class LanralinMultiChannelDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
  /// <summary>
  /// Moves the high byte of a 16-bit channel value down to the low byte; for example, 300 (0x012C)
  /// gives 0x01, and the mask then gives 0x2C.
  /// </summary>
  const int FIRST_BYTE_SHIFT = 8;
  public LanralinMultiChannelDataHandler(LanralinMultiChannelViewModel viewModel) : base(viewModel, FeatureSet.LanralinMultiChannel)
  {
  }
  LanralinMultiChannelViewModelData ViewModelData
  {
    get
    {
      return (LanralinMultiChannelViewModelData)Model;
    }
  }
  LanralinMultiChannelViewModelData TempViewModelData
  {
    get
    {
      return (LanralinMultiChannelViewModelData)TempModel;
    }
  }
  public bool IsDataValidForSaving()
  {
    return Model.IsValid;
  }
  public FeatureData GetFeatureData(bool allowSaving)
  {
    // Returned with no items when the model is invalid, so after the error message the caller
    // still receives a FeatureData that holds only the id, extension and version.
    FeatureData data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
    if (!ViewModelData.IsValid)
    {
      string message = FGFSR.DataHandler_Error_NotValidForSaving;
      string details = null;
      InvokeErrorMessage(message, details);
      return data;
    }
    // When saving is not allowed, only the header built above is returned.
    if (allowSaving)
    {
      DataTable enabled = new DataTable(FeatureSet.LanralinMultiChannel.Enabled);
      enabled.Columns.Add(FeatureSet.LanralinMultiChannel.Enabled, typeof(bool));
      enabled.Rows.Add(ViewModelData.FeatureEnabled);
      FeatureItemData enabledItem = new FeatureItemData() { ItemName = FeatureSet.LanralinMultiChannel.Enabled, FeatureData = enabled };
      data.ItemData.Add(enabledItem.ItemName, enabledItem);
      DataTable activeChannels = new DataTable(FeatureSet.LanralinMultiChannel.NumberOfActiveChannels);
      activeChannels.Columns.Add(FeatureSet.LanralinMultiChannel.NumberOfActiveChannels, typeof(int));
      activeChannels.Rows.Add(ViewModelData.NumberOfActiveChannels.Value);
      FeatureItemData activeChannelsItem = new FeatureItemData() { ItemName = FeatureSet.LanralinMultiChannel.NumberOfActiveChannels, FeatureData = activeChannels };
      data.ItemData.Add(activeChannelsItem.ItemName, activeChannelsItem);
      DataTable channels = new DataTable(FeatureSet.LanralinMultiChannel.Channels);
      channels.Columns.Add(FeatureSet.LanralinMultiChannel.Current, typeof(int));
      // Writes one row per parameter in container order, and ReadChannels reads the rows back by
      // that same index.
      foreach (LanralinChannel channel in ViewModelData.Currents.Parameters)
      {
        channels.Rows.Add(channel.Channel.Value);
      }
      FeatureItemData channelsItem = new FeatureItemData() { ItemName = FeatureSet.LanralinMultiChannel.Channels, FeatureData = channels };
      data.ItemData.Add(channelsItem.ItemName, channelsItem);
    }
    return data;
  }
  public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
  {
    // All three items must be present, even when the allow flags would skip some of them.
    if (!HasAllItems(data))
    {
      string message = string.Format(FGFSR.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
      string details = null;
      InvokeErrorMessage(message, details);
      return null;
    }
    // Edits a clone and returns it, and this method does not assign the result to Model.
    LanralinMultiChannelViewModelData lanralinViewModelData = (LanralinMultiChannelViewModelData)ViewModelData.Clone();
    if (allowLoadingEnabled)
    {
      FeatureItemData enabledItem = data.ItemData[FeatureSet.LanralinMultiChannel.Enabled];
      lanralinViewModelData.FeatureEnabled = (bool)enabledItem.FeatureData.Rows[0][FeatureSet.LanralinMultiChannel.Enabled];
    }
    if (allowLoadingConfiguration)
    {
      FeatureItemData activeChannelsItem = data.ItemData[FeatureSet.LanralinMultiChannel.NumberOfActiveChannels];
      lanralinViewModelData.NumberOfActiveChannels.Value = (int)activeChannelsItem.FeatureData.Rows[0][FeatureSet.LanralinMultiChannel.NumberOfActiveChannels];
      FeatureItemData channelsItem = data.ItemData[FeatureSet.LanralinMultiChannel.Channels];
      // ReadChannels builds a container shaped like the current Currents, with row i supplying the
      // value for parameter i.
      lanralinViewModelData.Currents.Copy(ReadChannels(channelsItem.FeatureData));
    }
    // Validating here makes the returned model's IsValid reflect the values just loaded.
    lanralinViewModelData.Validate();
    return lanralinViewModelData;
  }
  public override void ReadEnabled()
  {
    ExecuteReadWriteFunction(ReadEnabledFromDevice, FeatureSet.LanralinMultiChannel.Enabled);
  }
  public override void WriteEnabled()
  {
    ExecuteReadWriteFunction(WriteEnabledToDevice, FeatureSet.LanralinMultiChannel.Enabled);
  }
  public override void ReadConfiguration()
  {
    ExecuteReadWriteFunction(ReadValuesFromDevice, FeatureSet.LanralinMultiChannel.Values);
  }
  public override void WriteConfiguration()
  {
    ExecuteReadWriteFunction(WriteValuesToDevice, FeatureSet.LanralinMultiChannel.Values);
  }
  public override void HandleFeatureDataReceived(string featureName)
  {
    if (featureName == FeatureSet.LanralinMultiChannel.Enabled)
    {
      DataTable data = Script.GetData(featureName);
      TempViewModelData.FeatureEnabled = data.Rows[0].Field<bool>(FeatureSet.LanralinMultiChannel.Enabled);
    }
    else if (featureName == FeatureSet.LanralinMultiChannel.Values)
    {
      DataTable activeChannels = Script.GetData(FeatureSet.LanralinMultiChannel.NumberOfActiveChannels);
      TempViewModelData.NumberOfActiveChannels.Value = activeChannels.Rows[0].Field<int>(FeatureSet.LanralinMultiChannel.NumberOfActiveChannels);
      DataTable channels = Script.GetData(FeatureSet.LanralinMultiChannel.Channels);
      int id = 0;
      // Loops over MaxNumberOfChannels rather than the active count, so the channels table needs
      // at least that many rows or the index throws.
      while (id < TempViewModelData.MaxNumberOfChannels)
      {
        TempViewModelData.Currents.Parameters[id].Channel.Value = (int)channels.Rows[id][0];
        id++;
      }
    }
  }
  byte[] BuildChannelValues(LanralinMultiChannelViewModelData model)
  {
    // One count byte plus two bytes per channel; for example, MaxNumberOfChannels 4 gives 9 bytes.
    byte[] values = new byte[1 + (model.MaxNumberOfChannels * 2)];
    // The cast keeps only the low 8 bits of the count.
    values[0] = (byte)model.NumberOfActiveChannels.Value;
    int id = 0;
    while (id < model.MaxNumberOfChannels)
    {
      int value = model.Currents.Parameters[id].Channel.Value;
      // Bits above 16 are dropped; for example, 0x10005 is sent as 0x00 and 0x05.
      values[1 + (id * 2)] = (byte)((value >> FIRST_BYTE_SHIFT) & 0xFF);
      values[1 + (id * 2) + 1] = (byte)(value & 0xFF);
      id++;
    }
    return values;
  }
  ContainerParameter<LanralinChannel> ReadChannels(DataTable data)
  {
    // The cloned container supplies the channel objects, and only each Channel.Value is
    // overwritten from column 0 of the matching row.
    ContainerParameter<LanralinChannel> model = (ContainerParameter<LanralinChannel>)ViewModelData.Currents.Clone();
    int i = 0;
    while (i < model.Parameters.Count)
    {
      model.Parameters[i].Channel.Value = (int)data.Rows[i][0];
      i++;
    }
    return model;
  }
  static bool HasAllItems(FeatureData data)
  {
    string[] names = new[] { FeatureSet.LanralinMultiChannel.Enabled, FeatureSet.LanralinMultiChannel.Channels, FeatureSet.LanralinMultiChannel.NumberOfActiveChannels };
    // Each name is checked with ContainsKey, and All returns false on the first missing item.
    return names.All(data.ItemData.ContainsKey);
  }
  void ReadEnabledFromDevice()
  {
    ((LanralinMultiChannelScript)Script).ReadEnabled(ReadNode);
  }
  /// <summary>
  /// Sends the enabled flag of Model, not of TempModel, where device data is received.
  /// </summary>
  void WriteEnabledToDevice()
  {
    ((LanralinMultiChannelScript)Script).WriteEnabled(Model.FeatureEnabled, WriteNode);
  }
  void ReadValuesFromDevice()
  {
    ((LanralinMultiChannelScript)Script).ReadValues(ReadNode);
  }
  /// <summary>
  /// The payload comes from Model through BuildChannelValues, so it carries the saved or loaded
  /// values rather than the last values received from the device.
  /// </summary>
  void WriteValuesToDevice()
  {
    ((LanralinMultiChannelScript)Script).WriteValues(BuildChannelValues(ViewModelData), WriteNode);
  }
}
