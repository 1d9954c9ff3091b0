using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;

namespace FeatureOwp
{
    /// <summary>
    /// Version 1 keeps the enabled flag and the password in two separate memory banks.
    /// </summary>
    public class OwpScriptV1 : OwpScript
    {
        // ------------------------------------------------------------------------------------------------------------
        // <fields name="Script Defaults">

        private const ushort ENABLED_MB = 0x2B00;
        /// <summary>
        /// The password bank holds 4 bytes starting at PWD_ADDRESS.
        /// </summary>
        private const ushort PWD_MB     = 0x2C00;
        private const byte PWD_ADDRESS  = 0x04;
        private const byte ENABLED_ADDR = 0x04;

        // </fields>
        // ------------------------------------------------------------------------------------------------------------
        // <fields name="Buffered Data">

        private bool _bufferedEnabledData;

        // </fields>
        // ------------------------------------------------------------------------------------------------------------
        // <methods name="Base">

        public OwpScriptV1(ICommunicationManager commManager) : base(commManager)
        {
            FeatureData.Add(FeatureSet.Owp.Enabled, new DataTable(FeatureSet.Owp.Enabled)
            {
                Columns =
                {
                    { FeatureSet.Owp.Enabled, typeof(bool) }
                }
            });
        }

        /// <summary>
        /// Both banks are reported so the base class knows every bank this script uses.
        /// </summary>
        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort>() { ENABLED_MB, PWD_MB };
        }

        /// <summary>
        /// Read if OWP is enabled
        /// </summary>
        public void ReadEnabled(NetworkNode node)
        {
            FeatureData[FeatureSet.Owp.Enabled].Clear();
            QueueAction(() => ReadEnabledValue(node), FeatureSet.Owp.Enabled, ReadWriteStatus.Read, node);
            // Handled by scripts
        }

        /// <summary>
        /// Write if OWP is enabled (bool enabled)
        /// </summary>
        public void WriteEnabled(bool enabled, NetworkNode node, bool allowConfigurationWrite)
        {
            //handled in scripts, clear the FeatureData first
            FeatureData[FeatureSet.Owp.Enabled].Clear();
            // The same enabled flag also feeds later password writes through the buffer, not only
            // this device write.
            QueueAction(() => WriteEnabledValue(enabled, node, allowConfigurationWrite), FeatureSet.Owp.Enabled, ReadWriteStatus.Write, node);
        }

        protected override void ReadPasswordData(NetworkNode node)
        {
            /* Open the password MemoryBank */
            UnlockMemoryBank(PWD_MB, node);
            /* Read the Password from the OWP tag */
            ReadMemoryBank(PWD_MB, PWD_ADDRESS, 0x04, HandlePasswordData, node);
            /* Close the password MemoryBank */
            LockMemoryBank(PWD_MB, node);
        }

        /// <summary>
        /// Only writes when the last WriteEnabled call buffered true; otherwise it returns silently
        /// and nothing is written or reported.
        /// </summary>
        protected override void WritePasswordData(byte[] password, NetworkNode node, bool allowEnabledWrite)
        {
            /* The password is only written when OWP is buffered as enabled */
            if (!_bufferedEnabledData)
                return;

            /* Write the password */
            WritePasswordValues(password, node, PWD_MB, PWD_ADDRESS);

            /* Write the Enable data after the password */
            if (allowEnabledWrite)
                WriteEnabledValue(true, node);
        }

        /// <summary>
        /// Bytes are reversed into big-endian order and reversed again on little-endian hosts, so
        /// the value is always read as big-endian. Example: 12 34 56 78 gives 0x12345678 on any
        /// host.
        /// </summary>
        protected override void HandlePasswordData(CommunicationMessage message)
        {
            /* Read the reversed data */
            byte[] dataReversed = new byte[]
            {
                message.Data[3],
                message.Data[2],
                message.Data[1],
                message.Data[0]
            };
            /* BitConverter uses the endian of the system, not the fixed little endian we want (example 0xC3E2 > E2 C3 and not C3 E2) */
            if (BitConverter.IsLittleEndian)
                Array.Reverse(dataReversed);

            /* Add password */
            StorePasswordData(BitConverter.ToUInt32(dataReversed, 0));
        }

        // </methods>
        // ------------------------------------------------------------------------------------------------------------
        // <methods name="Read/Write">

        private void ReadEnabledValue(NetworkNode node)
        {
            ReadMemoryBank(ENABLED_MB, ENABLED_ADDR, 0x01, HandlePasswordEnabledData, node);
        }

        /// <summary>
        /// With a configuration write allowed, the device flag is written as false now and only set
        /// true by WritePasswordData after the password lands, so protection is never on without a
        /// password.
        /// </summary>
        private void WriteEnabledValue(bool enabled, NetworkNode node, bool allowConfigurationWrite)
        {
            /* Store the enabled status in the buffer */
            _bufferedEnabledData = enabled;

            /* When a configuration write is allowed, OWP is enabled after the password is written */
            WriteEnabledValue(!allowConfigurationWrite && enabled, node);
        }

        private void WriteEnabledValue(bool enabled, NetworkNode node)
        {
            /* Open the Enable MemoryBank */
            UnlockMemoryBank(ENABLED_MB, node);
            /* Write the OWP Enabled value */
            WriteMemoryBank(ENABLED_MB, ENABLED_ADDR, new byte[] { (byte)(enabled ? 1 : 0) }, node);
            /* Close the Enable MemoryBank */
            LockMemoryBank(ENABLED_MB, node);

            // Disabling protection zeroes the stored password; all zeros is also refused as a user
            // password.
            if (!enabled)
            {
                /* Open the Password MemoryBank */
                UnlockMemoryBank(PWD_MB, node);
                /* Clear the Password */
                WriteMemoryBank(PWD_MB, PWD_ADDRESS, new byte[4], node);
                /* Close the Password MemoryBank */
                LockMemoryBank(PWD_MB, node);
            }
        }

        /// <summary>
        /// Only exactly 0x01 counts as enabled; any other byte reads as disabled.
        /// </summary>
        private void HandlePasswordEnabledData(CommunicationMessage message)
        {
            /* Convert the data */
            byte enabledData = message.Data[0];

            /* Handle the data */
            HandlePasswordEnabledData(enabledData == 0x01);
        }

        private void HandlePasswordEnabledData(bool enabled)
        {
            /* Add data to the table */
            FeatureData[FeatureSet.Owp.Enabled].Rows.Add(enabled);
        }

        // </methods>
        // ------------------------------------------------------------------------------------------------------------
    }
}
