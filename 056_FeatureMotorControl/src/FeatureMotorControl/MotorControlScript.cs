/*
 * Reads and writes motor settings kept in one device memory bank and exposes them as rows of a
 * seven-column table. The base class builds the table and queues read or write actions. The
 * version-one subclass supplies the bank and address range and decodes the raw reply into one row
 * per motor.
 */
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;
using System.Data;

namespace FeatureMotorControl
{
    public abstract class MotorControlScript : FeatureScript
    {
        protected MotorControlScript(ICommunicationManager commManager)
            : base(commManager, null)
        {
            // Rows.Add in HandleValuesData fills columns by position, so this column order must
            // match its argument order.
            var table = new DataTable(FeatureSet.MotorControl.FeatureId);
            table.Columns.Add(@"Enabled", typeof(bool));
            table.Columns.Add(@"MinRange", typeof(int));
            table.Columns.Add(@"MaxRange", typeof(int));
            table.Columns.Add(@"Steps", typeof(int));
            table.Columns.Add(@"MinSpeed", typeof(int));
            table.Columns.Add(@"MaxSpeed", typeof(int));
            table.Columns.Add(@"CurSpeed", typeof(int));
            FeatureData.Add(FeatureSet.MotorControl.Values, table);
        }

        public void ReadValues(NetworkNode node)
        {
            // Clearing before queuing leaves the table empty until the reply is decoded; a write
            // also empties it, so only a later read shows values again.
            FeatureData[FeatureSet.MotorControl.Values].Clear();
            QueueAction(() => ReadValuesData(node), FeatureSet.MotorControl.Values, ReadWriteStatus.Read, node);
        }

        public void WriteValues(byte[] values, NetworkNode node)
        {
            FeatureData[FeatureSet.MotorControl.Values].Clear();
            QueueAction(() => WriteValuesData(values, node), FeatureSet.MotorControl.Values, ReadWriteStatus.Write, node);
        }

        protected abstract void ReadValuesData(NetworkNode node);
        protected abstract void WriteValuesData(byte[] values, NetworkNode node);
        protected abstract void HandleValuesData(CommunicationMessage message);
    }

    public class MotorControlScriptV1 : MotorControlScript
    {
        private const ushort FEATURE_MB = 50947;

        /// <summary>
        /// Each motor uses 10 bytes: an enable byte, then two-byte min range, max range and steps,
        /// then one byte each for min, max and current speed. Three motors fill the 30 bytes read
        /// from address 4.
        /// </summary>
        private const int BYTES_PER_MOTOR = 10;
        private const int TOTAL_MOTORS = 3;
        private const byte START_ADDR = 4;
        private const byte TOTAL_ADDR = 30;

        private const int ENABLE_POS = 0;
        private const int MIN_RANGE_POS = 1;
        private const int MAX_RANGE_POS = 3;
        private const int STEPS_POS = 5;
        private const int MIN_SPEED_POS = 7;
        private const int MAX_SPEED_POS = 8;
        private const int CUR_SPEED_POS = 9;
        /// <summary>
        /// Ranges are stored with 32000 added so that negative values fit an unsigned 16-bit field.
        /// For example, a stored 32100 decodes to 100, and a stored 0 decodes to -32000.
        /// </summary>
        private const int RANGE_OFFSET = 32000;
        private const int FIRST_BYTE_SHIFT = 8;

        public MotorControlScriptV1(ICommunicationManager commManager) : base(commManager)
        {
        }

        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort> { FEATURE_MB };
        }

        protected override void ReadValuesData(NetworkNode node)
        {
            ReadMemoryBank(FEATURE_MB, START_ADDR, TOTAL_ADDR, HandleValuesData, node);
        }

        protected override void WriteValuesData(byte[] values, NetworkNode node)
        {
            // The bank is unlocked before the write and locked again after it. The values array is
            // written from address 4 as given, so its bytes must follow the layout that
            // HandleValuesData decodes.
            UnlockMemoryBank(FEATURE_MB, node);
            WriteMemoryBank(FEATURE_MB, START_ADDR, values, node);
            LockMemoryBank(FEATURE_MB, node);
        }

        protected override void HandleValuesData(CommunicationMessage message)
        {
            // The reply must hold at least 30 bytes that start at motor one's enable byte; a
            // shorter Data array throws on indexing.
            for (var motor = 0; motor < TOTAL_MOTORS; motor++)
            {
                // Only a byte equal to 1 counts as enabled; any other value reads as false.
                var enabled = message.Data[motor * BYTES_PER_MOTOR + ENABLE_POS] == 1;
                // Two-byte fields are big-endian, high byte shifted left by 8 plus the low byte.
                // For example, 0x01 and 0x2C give 300, which becomes -31700 after the offset.
                var minRange = (message.Data[motor * BYTES_PER_MOTOR + MIN_RANGE_POS] << FIRST_BYTE_SHIFT) +
                               message.Data[motor * BYTES_PER_MOTOR + MIN_RANGE_POS + 1];
                minRange -= RANGE_OFFSET;
                var maxRange = (message.Data[motor * BYTES_PER_MOTOR + MAX_RANGE_POS] << FIRST_BYTE_SHIFT) +
                               message.Data[motor * BYTES_PER_MOTOR + MAX_RANGE_POS + 1];
                maxRange -= RANGE_OFFSET;
                // Steps carries no offset, so it spans 0 to 65535.
                var steps = (message.Data[motor * BYTES_PER_MOTOR + STEPS_POS] << FIRST_BYTE_SHIFT) +
                            message.Data[motor * BYTES_PER_MOTOR + STEPS_POS + 1];
                // The speeds are single bytes, ranging from 0 to 255.
                var minSpeed = message.Data[motor * BYTES_PER_MOTOR + MIN_SPEED_POS];
                var maxSpeed = message.Data[motor * BYTES_PER_MOTOR + MAX_SPEED_POS];
                var curSpeed = message.Data[motor * BYTES_PER_MOTOR + CUR_SPEED_POS];
                FeatureData[FeatureSet.MotorControl.Values].Rows.Add(enabled, minRange, maxRange, steps, minSpeed,
                    maxSpeed, curSpeed);
            }
        }
    }
}
