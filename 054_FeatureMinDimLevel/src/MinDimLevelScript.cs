/*
 * Implements the minimum-dim-level feature as memory-bank reads and command writes to one node,
 * using the base class helpers with bank ids, offsets and arguments taken from the Constants
 * table. Each read names its reply handler. ResetNode's reply goes to HandleMessage, which yields
 * the enabled row. RefreshNode's reply goes to OnMessageReceived, which yields the level row.
 * ValidateNode's reply goes to OnPhysicalMinDimLevelReceived, which yields the physical-level row.
 * SetNodeEnabled and SetNodeMinDimLevel both build a small byte buffer and send it through
 * WriteCommandEntry under the same command id, differing only in the second argument.
 */
using System.Collections.Generic;

    class MinDimLevelScript : MinDimLevelFeatureBase
    {
        public MinDimLevelScript(CommLayer.ICommunicationManager commManager)
            : base(commManager)
        {

        }


        /// <summary>
        /// Reports a single bank id, the same table entry RefreshNode reads; a new list is built on
        /// every call.
        /// </summary>
        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort> { (ushort)Constants.GetIntValue(5) };
        }

#region ECG Communication

        /// <summary>
        /// Despite the name this only reads; the reply is decoded by HandleMessage into the enabled
        /// row.
        /// </summary>
        protected override void ResetNode(NetworkLayout.NetworkNode node)
        {
            base.ReadMemoryBank(
                (ushort)Constants.GetIntValue(6),
                (byte)Constants.GetIntValue(7),
                (byte)Constants.GetIntValue(0),
                HandleMessage,
                node);
        }

        /// <summary>
        /// The reply is handed to OnMessageReceived, which scales the stored byte back down to the
        /// level shown.
        /// </summary>
        protected override void RefreshNode(NetworkLayout.NetworkNode node)
        {
            base.ReadMemoryBank(
                (ushort)Constants.GetIntValue(5),
                (byte)Constants.GetIntValue(3),
                (byte)Constants.GetIntValue(0),
                OnMessageReceived,
                node);
        }

        protected override void SetNodeEnabled(bool enabled, NetworkLayout.NetworkNode node)
        {
            // True maps to table entry 0 and false to entry 1, so which byte means enabled is set
            // by the table, not by the bool.
            var enabledValue = (byte)(enabled ? Constants.GetIntValue(0) : Constants.GetIntValue(1));
            var writeData = new byte[Constants.GetIntValue(2)];
            writeData[Constants.GetIntValue(1)] = enabledValue;
            // One table-indexed slot gets a fixed entry and the other the flag; both go out in a
            // single WriteCommandEntry call.
            writeData[Constants.GetIntValue(0)] = (byte)Constants.GetIntValue(8);
            base.WriteCommandEntry(
                (ushort)Constants.GetIntValue(9),
                (byte)Constants.GetIntValue(0),
                writeData,
                node,
                Constants.GetIntValue(0) != 0);
        }


        protected override void SetNodeMinDimLevel(int value, NetworkLayout.NetworkNode node)
        {
            var writeData = new byte[Constants.GetIntValue(2)];
            // The level is multiplied by a table factor before the byte cast, which keeps only the
            // low eight bits; OnMessageReceived divides by the same factor, so a value whose
            // product fits in a byte round-trips unchanged.
            writeData[Constants.GetIntValue(1)] = (byte)(value * Constants.GetIntValue(2));
            base.WriteCommandEntry(
                (ushort)Constants.GetIntValue(9),
                (byte)Constants.GetIntValue(10),
                writeData,
                node,
                Constants.GetIntValue(0) != 0);
        }


        protected override void HandleMessage(CommLayerInterface.CommunicationMessage message)
        {
            // Masks one data byte, shifts the kept bits down, and reports enabled only when the
            // result equals a table entry.
            var value = (message.Data[Constants.GetIntValue(1)] & Constants.GetIntValue(3)) >> Constants.GetIntValue(2) == Constants.GetIntValue(0);
            AddEnabledRow(value);
        }


        protected override void OnMessageReceived(CommLayerInterface.CommunicationMessage message)
        {
            // Integer division drops any remainder, so a stored byte not a multiple of the factor
            // reads back rounded down.
            AddMinDimLevelValueRow(message.Data[Constants.GetIntValue(1)] / Constants.GetIntValue(2));
        }


        protected override void OnPhysicalMinDimLevelReceived(CommLayerInterface.CommunicationMessage message,
                                                               NetworkLayout.NetworkNode node)
        {
            int value = message.Data[Constants.GetIntValue(1)];
            // The raw byte is treated as an arc power level and converted to a light level before
            // it is shown.
            value = Utility.Dali.ArcPowerToLightLevel(value);
            AddPhysicalMinDimLevelRow(value);
        }


        protected override void ValidateNode(NetworkLayout.NetworkNode node)
        {
            base.ReadMemoryBank(
                (ushort)Constants.GetIntValue(11),
                (byte)Constants.GetIntValue(12),
                (byte)Constants.GetIntValue(0),
                m =>
                {
                    OnPhysicalMinDimLevelReceived(m, node);
                },
                node);
        }

#endregion
    }
