/*
 * Reads and writes one on/off flag for a node at a fixed address in a single memory bank. Each
 * request first empties the flag's data table and then queues the device operation through
 * QueueAction. A read fetches 4 bytes, and HandleReadResponse turns the first byte into a row in
 * the table. A write stores one byte and then locks the bank.
 */
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.Scripts;
using FeaturesHandler.Activity;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeDefaults;
using Utility;
using Utility.Types;
using NetworkLayout;

    internal class MtpLiteFeature : MtpLiteScriptBase
    {
        internal const string ScriptId = nameof(MtpLiteFeature);

        /// <summary>
        /// Memory bank reported by UsedMemoryBanks; both the read and the write use it.
        /// </summary>
        private const ushort FEATURE_MB = 52998;
		private const byte ENABLED_ADDR = 17;
        internal MtpLiteFeature(CommLayer.ICommunicationManager commManager) : base(commManager) {}

        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort> { FEATURE_MB};
        }
        
        internal override void RefreshState(NetworkNode node)
        {
	        FeatureData[FeatureSet.MtpLite.Enabled].Clear();
	        QueueAction(() => ReadEnabled(node), FeatureSet.MtpLite.Enabled, ReadWriteStatus.Read, node);
        }
        
        internal override void ApplyEnabled(bool enabled, NetworkNode  node)
        {
            FeatureData[FeatureSet.MtpLite.Enabled].Rows.Clear();
            QueueAction(() => WriteEnabled(enabled, node), FeatureSet.MtpLite.Enabled, ReadWriteStatus.Unlock, node);
        }
        
		protected void HandleReadResponse(CommunicationMessage message)
        {
	        // Only a first byte of exactly 1 counts as enabled, so 0, 2 or 255 all store false;
	        // the other three bytes read are ignored.
	        bool enabled = message.Data[0] == 1;
	        StoreEnabledRow(enabled);
        }

        protected void StoreEnabledRow(bool enabled)
        {
	        FeatureData[FeatureSet.MtpLite.Enabled].Rows.Add(enabled);
        }

        private void ReadEnabled(NetworkNode node)
        {
	        // Reads 4 bytes from the flag's address, although only the first is decoded.
	        ReadMemoryBank(FEATURE_MB, ENABLED_ADDR, 4,
		        HandleReadResponse, node);
        }

        private void WriteEnabled(bool enabled, NetworkNode node)
        {
	        // Always yields a single byte: 1 for enabled, 0 for disabled.
	        byte[] areaBytes = new[] { (byte) ((enabled ? 1 : 0) == 1? 1 : 0)};
	        WriteMemoryBank(FEATURE_MB, ENABLED_ADDR, areaBytes, node);
	        // The lock follows the write, so the flag is written before the bank is locked.
	        LockMemoryBank(FEATURE_MB, node);
        }
    }
