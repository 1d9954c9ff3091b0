/*
 * Reads a power box's identity strings from a device and exposes them as a feature.
 * FeaturePowerBox is the plugin entry point that hands out the script, the view model and the data
 * handler. The handler's ReadConfiguration queues a DeviceInfo read on the script. The script then
 * issues four memory-bank reads, decodes each reply as ASCII and, once all four have come back,
 * adds a single row to its DeviceInfo table. HandleFeatureDataReceived copies that row's four
 * columns into the temporary model, and the DeviceInfo DataTable, keyed by
 * FeatureSet.PowerBox.DeviceInfo in the script's FeatureData, is the state the script and handler
 * share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;
using Utility.Types;
using FeatureGenerics.Interfaces;

namespace FeaturePowerBox
{
    public class FeaturePowerBox : IFeaturePlugin
    {
        #region IFeaturePlugin Members
        public string FeatureId => Utility.FeatureSet.PowerBox.FeatureId;

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // The id is matched against the class name, so only the string "PowerBoxScript" yields
            // a script; any other id, including null, falls to the default branch and gives null.
            switch (scriptId)
            {
                case nameof(PowerBoxScript):
                    return new PowerBoxScript(commManager);
                default:
                    return null;
            }
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are not read; the PowerBox id and short
            // name are always used, together with the caller's version.
            return new PowerBoxViewModel(Utility.FeatureSet.PowerBox.FeatureId, Utility.FeatureSet.PowerBox.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // Each call builds a new handler over the given view model, and featureSet and
            // privilegesData are not read.
            return new PowerBoxDataHandler(viewModel);
        }
        #endregion
    }

    #region DataHandler
    internal class PowerBoxDataHandler : FeatureDataHandlerBase, IFileDataHandler
    {
        internal PowerBoxDataHandler(FeatureViewModel viewModel) : base(viewModel, FeatureSet.PowerBox)
        {
        }

        #region IFileDataHandler
        private PowerBoxViewModelData TempModelData => (PowerBoxViewModelData)TempModel;
        private PowerBoxViewModelData ModelData => (PowerBoxViewModelData)Model;

        #region Public
        #region OldDataHandler
        public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            // Returns a new PowerBoxViewModelData built from the current model through Clone.
            return (PowerBoxViewModelData)ModelData.Clone();
        }

        public FeatureData GetFeatureData(bool allowSaving)
        {
            // The result carries only the id, extension and version, and it is returned whether or
            // not the model is valid; an invalid model also raises an error message.
            var fd = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
            if (Model.IsValid)
                return fd;

            InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId), null);
            return fd;
        }
        #endregion OldDataHandler

        #region FileDataHandler
        public bool IsDataValidForSaving()
        {
            return Model.IsValid;
        }
        #endregion FileDataHandler

        #region ClientFileDataHandler
        public override void ReadConfiguration()
        {
            // Script is cast to the base type, so any PowerBoxScriptBase implementation can serve
            // here; the read itself runs through ExecuteReadWriteFunction under the DeviceInfo
            // key.
            var powerBoxScript = (PowerBoxScriptBase)Script;
            ExecuteReadWriteFunction(() => powerBoxScript.QueueDeviceInfoRead(ReadNode), FeatureSet.PowerBox.DeviceInfo);
        }
        #endregion ClientFileDataHandler
        #endregion Public

        #region ClientDataHandler
        #region Protected

        public override void HandleFeatureDataReceived(string featureName)
        {
            var dataTable = Script.GetData(featureName);

            // Only row 0 is read, so the table must already hold the row the script adds after all
            // four replies; each column is cast to string and written into TempModelData, and
            // Model is left unchanged here.
            TempModelData.SerialNumber.Value = (string)dataTable.Rows[0][FeatureSet.PowerBox.SerialNumber];
            TempModelData.CommercialDesignation10Nc.Value = (string)dataTable.Rows[0][FeatureSet.PowerBox.CommercialDesignation10Nc];
            TempModelData.CommercialDesignationLlc.Value = (string)dataTable.Rows[0][FeatureSet.PowerBox.CommercialDesignationLlc];
            TempModelData.SwVersion.Value = (string)dataTable.Rows[0][FeatureSet.PowerBox.SwVersion];
        }

        #endregion Protected

        #endregion ClientDataHandler
        #endregion IFileDataHandler
    }
    #endregion DataHandler

    #region Script
    internal abstract class PowerBoxScriptBase : FeatureScript
    {
        protected PowerBoxScriptBase(ICommunicationManager commManager) : base(commManager)
        {
            // The column order here must match the argument order of AddDeviceInfoRow, because
            // Rows.Add assigns values by position: serial number, 10NC, LLC, then software
            // version.
            var dataTable = new DataTable(FeatureSet.PowerBox.FeatureId);
            dataTable.Columns.Add(FeatureSet.PowerBox.SerialNumber, typeof(string));
            dataTable.Columns.Add(FeatureSet.PowerBox.CommercialDesignation10Nc, typeof(string));
            dataTable.Columns.Add(FeatureSet.PowerBox.CommercialDesignationLlc, typeof(string));
            dataTable.Columns.Add(FeatureSet.PowerBox.SwVersion, typeof(string));
            FeatureData.Add(FeatureSet.PowerBox.DeviceInfo, dataTable);
        }

        #region Client
        internal void QueueDeviceInfoRead(NetworkNode node)
        {
            // Clearing first drops any row left from an earlier read, so afterwards row 0 can only
            // come from this read.
            FeatureData[FeatureSet.PowerBox.DeviceInfo].Clear();
            base.QueueAction(() => ReadFeatureInternal(node), FeatureSet.PowerBox.DeviceInfo, ReadWriteStatus.Read, node);
        }

        protected abstract void ReadFeatureInternal(NetworkNode node);
        #endregion Client

        protected void AddDeviceInfoRow(string serialNumber, string commercialDesignation10Nc, string commercialDesignationLlc, string swVersion)
        {
            FeatureData[FeatureSet.PowerBox.DeviceInfo].Rows.Add(serialNumber, commercialDesignation10Nc, commercialDesignationLlc, swVersion);
        }
    }
    #endregion Script

    #region Script Implementations
    internal class PowerBoxScript : PowerBoxScriptBase
    {
        // Addresses and command numbers are in Decimal
        private const byte SERIAL_NUMBER_ADDRESS = 4;
        private const byte COMMERCIAL_DESIGNATION10_NC_ADDRESS = 16;
        private const byte COMMERCIAL_DESIGNATIONLLC_ADDRESS = 32;
        private const byte SWVERSION_ADDRESS = 57;
        /// <summary>
        /// This is the one memory bank holding all four fields, and the byte constants above are
        /// start addresses within it.
        /// </summary>
        private const ushort POWERBOX_MB = 21504;
        private string _serialNumber;
        private string _10Nc;
        private string _llc;
        private string _swVersion;
        /// <summary>
        /// Counts the replies at the four known addresses since the last InitData; it is changed
        /// only through Interlocked, so concurrent reply handlers each see a distinct count.
        /// </summary>
        private int _repliesReceived;

        internal PowerBoxScript(ICommunicationManager commManager) : base(commManager)
        {
        }

        #region CommunicationScript

        public override List<ushort> UsedMemoryBanks()
        {
            // Lists the single bank this script reads.
            return new List<ushort>() {POWERBOX_MB};
        }

        protected override void ReadFeatureInternal(NetworkNode node)
        {
            // Resets the strings and the reply counter before any request goes out, so the count
            // for this read starts at zero.
            InitData();
            // All four requests share one callback, which tells the replies apart by message.Addr.
            ReadMemoryBank(POWERBOX_MB, SERIAL_NUMBER_ADDRESS, 12, Get_SerialNumber, node);
            ReadMemoryBank(POWERBOX_MB, COMMERCIAL_DESIGNATION10_NC_ADDRESS, 13, Get_SerialNumber, node);
            ReadMemoryBank(POWERBOX_MB, COMMERCIAL_DESIGNATIONLLC_ADDRESS, 13, Get_SerialNumber, node);
            ReadMemoryBank(POWERBOX_MB, SWVERSION_ADDRESS, 9, Get_SerialNumber, node);
        }
        #endregion CommunicationScript

        private void Get_SerialNumber(CommunicationMessage message)
        {
            // Example: if replies arrive for addresses 32, 4, 57 and 16 in that order, the counter
            // goes 1, 2, 3, 4, and only the reply for 16 adds the row, using all four stored
            // strings.
            switch (message.Addr)
            {
                case SERIAL_NUMBER_ADDRESS:
                    // Bytes are decoded as ASCII exactly as received, with no trimming.
                    _serialNumber = Encoding.ASCII.GetString(message.Data);
                    break;
                case COMMERCIAL_DESIGNATION10_NC_ADDRESS:
                    _10Nc = Encoding.ASCII.GetString(message.Data);
                    break;
                case COMMERCIAL_DESIGNATIONLLC_ADDRESS:
                    _llc = Encoding.ASCII.GetString(message.Data);
                    break;
                case SWVERSION_ADDRESS:
                    _swVersion = Encoding.ASCII.GetString(message.Data);
                    break;
                // A reply at any other address returns here without touching the counter, so it
                // cannot complete the row.
                default:
                    return;
            }
            // Replies are handled each on its own thread, in any order, so the row is added once
            // all four have arrived.
            if (Interlocked.Increment(ref _repliesReceived) == 4)
                AddDeviceInfoRow(_serialNumber, _10Nc, _llc, _swVersion);
        }

        /// <summary>
        /// Must run before the four reads are issued; it empties the stored values and sets the
        /// counter back to zero.
        /// </summary>
        private void InitData()
        {
            _serialNumber = string.Empty;
            _10Nc = string.Empty;
            _llc = string.Empty;
            _swVersion = string.Empty;
            _repliesReceived = 0;
        }
    }
    #endregion Script Implementations
}
