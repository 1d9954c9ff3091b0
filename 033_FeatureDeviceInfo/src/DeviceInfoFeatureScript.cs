/*
 * Keeps six device values (model, label, order code, LED reference bin, LED color, LED bin) as
 * one-column string DataTables in FeatureData, and sends every read or write through QueueAction.
 * Each Clear or Set method empties its table first. It then queues a deferred call to an abstract
 * hook that a subclass implements. Subclasses put results back with the Add*Row helpers, which
 * append to the same tables. Every method indexes FeatureData by a DeviceInfo key that the
 * constructor registers.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using CommLayer;
using CommLayerInterface;
using FeatureDeviceInfo;
using FeatureGenerics.Scripts;
using NetworkNode = NetworkLayout.NetworkNode;
using Utility;
using static Utility.FeatureSet;
using Utility.Types;

abstract class DeviceInfoFeatureScript : FeatureScript
{
            /// <summary>
            /// Each table and its single column share one DeviceInfo name, and that name is also
            /// the FeatureData key, so lookups and row adds need only one constant per value.
            /// </summary>
            protected DeviceInfoFeatureScript(ICommunicationManager commManager)
      : base(commManager)
    {
      DataTable deviceModel = new DataTable(DeviceInfo.DeviceModel);
      deviceModel.Columns.Add(DeviceInfo.DeviceModel, typeof(string));

      FeatureData.Add(DeviceInfo.DeviceModel, deviceModel);

      DataTable deviceLabel = new DataTable(DeviceInfo.DeviceLabel);
      deviceLabel.Columns.Add(DeviceInfo.DeviceLabel, typeof(string));

      FeatureData.Add(DeviceInfo.DeviceLabel, deviceLabel);

      DataTable orderCode = new DataTable(DeviceInfo.OrderCode);
      orderCode.Columns.Add(DeviceInfo.OrderCode, typeof(string));

      FeatureData.Add(DeviceInfo.OrderCode, orderCode);

      DataTable ledReferenceBinCode = new DataTable(DeviceInfo.LedReferenceBinCode);
      ledReferenceBinCode.Columns.Add(DeviceInfo.LedReferenceBinCode, typeof(string));

      FeatureData.Add(DeviceInfo.LedReferenceBinCode, ledReferenceBinCode);

      DataTable ledColorCode = new DataTable(DeviceInfo.LedColorCode);
      ledColorCode.Columns.Add(DeviceInfo.LedColorCode, typeof(string));

      FeatureData.Add(DeviceInfo.LedColorCode, ledColorCode);

      DataTable ledBinCode = new DataTable(DeviceInfo.LedBinCode);
      ledBinCode.Columns.Add(DeviceInfo.LedBinCode, typeof(string));

      FeatureData.Add(DeviceInfo.LedBinCode, ledBinCode);
    }

    /// <summary>
    /// Emptying the table before queuing drops the old value while the request is pending; the
    /// lambda captures node, so the hook runs only when the queue executes it.
    /// </summary>
    internal void ClearDeviceModel(NetworkNode node)
    {
      FeatureData[DeviceInfo.DeviceModel].Clear();

      // The action is tagged with the DeviceModel key and ReadWriteStatus.Read; the other five
      // Clear methods repeat this pattern, each with its own hook.
      QueueAction(() => WriteDeviceModel(node),
        DeviceInfo.DeviceModel, ReadWriteStatus.Read, node);
    }

    internal void ClearDeviceLabel(NetworkNode node)
    {
      FeatureData[DeviceInfo.DeviceLabel].Clear();

      QueueAction(() => HandleReadDeviceLabelComplete(node),
        DeviceInfo.DeviceLabel, ReadWriteStatus.Read, node);
    }

    internal void ClearOrderCode(NetworkNode node)
    {
      FeatureData[DeviceInfo.OrderCode].Clear();

      QueueAction(() => HandleReadOrderCodeComplete(node),
        DeviceInfo.OrderCode, ReadWriteStatus.Read, node);
    }

    internal void ClearLedReferenceBinCode(NetworkNode node)
    {
      FeatureData[DeviceInfo.LedReferenceBinCode].Clear();

      QueueAction(() => WriteLedReferenceBinCode(node),
        DeviceInfo.LedReferenceBinCode, ReadWriteStatus.Read, node);
    }

    internal void ClearLedColorCode(NetworkNode node)
    {
      FeatureData[DeviceInfo.LedColorCode].Clear();

      QueueAction(() => WriteLedColorCode(node),
        DeviceInfo.LedColorCode, ReadWriteStatus.Read, node);
    }

    internal void ClearLedBinCode(NetworkNode node)
    {
      FeatureData[DeviceInfo.LedBinCode].Clear();

      QueueAction(() => HandleReadLedBinCodeComplete(node),
        DeviceInfo.LedBinCode, ReadWriteStatus.Read, node);
    }                      
    /// <summary>
    /// Set methods mirror the Clear methods, but they pass the caller's value into the hook and tag
    /// the action ReadWriteStatus.Write.
    /// </summary>
    internal void SetDeviceModel(string deviceModel, NetworkNode node)
    {
      FeatureData[DeviceInfo.DeviceModel].Clear();

      QueueAction(() => WriteDeviceModelValue(deviceModel, node),
        DeviceInfo.DeviceModel, ReadWriteStatus.Write, node);
    }

    internal void SetDeviceLabel(string deviceLabel, NetworkNode node)
    {
      FeatureData[DeviceInfo.DeviceLabel].Clear();

      QueueAction(() => WriteDeviceLabelValue(deviceLabel, node),
        DeviceInfo.DeviceLabel, ReadWriteStatus.Write, node);
    }

    internal void SetOrderCode(string orderCode, NetworkNode node)
    {
      FeatureData[DeviceInfo.OrderCode].Clear();

      // Surrounding whitespace is removed, and only the trimmed string is queued, e.g. " 1234 "
      // becomes "1234".
      string orderCodeNumber = orderCode.Trim();
      // All returns true on an empty sequence, so an empty or whitespace-only code passes, while
      // "12A4" fails at 'A'; a null orderCode throws at Trim instead.
      bool parsed = orderCodeNumber.All(char.IsDigit);

      // The table was already cleared above, so a rejected code still leaves the OrderCode table
      // empty, and nothing is queued.
      if (!parsed)
      {
        throw new ArgumentException(string.Format(Strings.FeatureDescriptionText));
      }

      QueueAction(() => WriteOrderCodeValue(orderCodeNumber, node),
        DeviceInfo.OrderCode, ReadWriteStatus.Write, node);
    }

    internal void SetLedReferenceBin(string ledBinCode, NetworkNode node)
    {
      FeatureData[DeviceInfo.LedReferenceBinCode].Clear();

      QueueAction(() => WriteLedReferenceBinValue(ledBinCode, node),
        DeviceInfo.LedReferenceBinCode, ReadWriteStatus.Write, node);
    }

    internal void SetLedColor(string ledColorCode, NetworkNode node)
    {
      FeatureData[DeviceInfo.LedColorCode].Clear();

      QueueAction(() => WriteLedColorValue(ledColorCode, node),
        DeviceInfo.LedColorCode, ReadWriteStatus.Write, node);
    }
    internal void SetLedBin(string ledBinCode, NetworkNode node)
    {
      FeatureData[DeviceInfo.LedBinCode].Clear();

      QueueAction(() => WriteLedBinValue(ledBinCode, node),
        DeviceInfo.LedBinCode, ReadWriteStatus.Write, node);
    }                      
    #region Implementation

    /// <summary>
    /// These hooks are queued by the Clear methods; each receives only the node and runs from the
    /// queue, not during the caller's call.
    /// </summary>
    protected abstract void WriteDeviceModel(NetworkNode node);

    protected abstract void HandleReadDeviceLabelComplete(NetworkNode node);

    protected abstract void HandleReadOrderCodeComplete(NetworkNode node);

    protected abstract void WriteLedReferenceBinCode(NetworkNode node);

    protected abstract void WriteLedColorCode(NetworkNode node);

    protected abstract void HandleReadLedBinCodeComplete(NetworkNode node);

    /// <summary>
    /// These hooks are queued by the Set methods and get the value as passed in, except the order
    /// code, which arrives trimmed and digit-checked.
    /// </summary>
    protected abstract void WriteDeviceModelValue(string deviceModel, NetworkNode node);

    protected abstract void WriteDeviceLabelValue(string deviceLabel, NetworkNode node);

    protected abstract void WriteOrderCodeValue(string orderCode, NetworkNode node);

    protected abstract void WriteLedReferenceBinValue(string ledRefBinCode, NetworkNode node);

    protected abstract void WriteLedColorValue(string ledColorCode, NetworkNode node);

    protected abstract void WriteLedBinValue(string ledBinCode, NetworkNode node);

    /// <summary>
    /// Subclasses implement these handlers for incoming CommunicationMessage objects, one for each
    /// table.
    /// </summary>
    protected abstract void HandleDeviceModelMessage(CommunicationMessage message);

    protected abstract void HandleDeviceLabelMessage(CommunicationMessage message);

    protected abstract void HandleOrderCodeMessage(CommunicationMessage message);

    protected abstract void HandleLedReferenceBinMessage(CommunicationMessage message);

    protected abstract void HandleLedColorMessage(CommunicationMessage message);

    protected abstract void HandleLedBinMessage(CommunicationMessage message);

    /// <summary>
    /// Within this class only the Clear and Set methods empty a table, so repeated calls between
    /// them pile up rows; each Add*Row helper follows this rule for its own table.
    /// </summary>
    protected void AddDeviceModelRow(string deviceModel)
    {
      FeatureData[DeviceInfo.DeviceModel].Rows.Add(new object[] { deviceModel });
    }

    protected void AddDeviceLabelRow(string deviceLabel)
    {
      FeatureData[DeviceInfo.DeviceLabel].Rows.Add(new object[] { deviceLabel });
    }

    protected void AddOrderCodeRow(string orderCode)
    {
      FeatureData[DeviceInfo.OrderCode].Rows.Add(new object[] { orderCode });
    }

    protected void AddLedReferenceBinRow(string ledReferenceBinCode)
    {
      FeatureData[DeviceInfo.LedReferenceBinCode].Rows.Add(new object[] { ledReferenceBinCode });
    }

    protected void AddLedColorRow(string ledColorCode)
    {
      FeatureData[DeviceInfo.LedColorCode].Rows.Add(new object[] { ledColorCode });
    }

    protected void AddLedBinRow(string ledBinCode)
    {
      FeatureData[DeviceInfo.LedBinCode].Rows.Add(new object[] { ledBinCode });
    }
    #endregion
}
