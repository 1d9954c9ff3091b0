/*
 * Changes how the inherited minimum-dim-level feature talks to the node: reads and writes go
 * straight to the bank RefreshNode reads, not through command entries. RefreshNode and
 * OnMessageReceived are inherited unchanged, so the level is still read from, and scaled back at,
 * the bank and offset this class writes. Each write is issued as unlock, write, lock on that bank.
 * The enabled flag is a plain byte next to the level, and validation reads a different bank than
 * the base class does.
 */
using System;

    class MinDimLevelValueScript : MinDimLevelScript
    {
        public MinDimLevelValueScript(CommLayer.ICommunicationManager commManager)
            : base(commManager)
        {

        }

        protected override void ResetNode(NetworkLayout.NetworkNode node)
        {
            // Reads the same bank as the inherited RefreshNode but at another offset, where this
            // class also writes the enabled flag.
            base.ReadMemoryBank(
                (ushort)Constants.GetIntValue(5),
                (byte)Constants.GetIntValue(13),
                (byte)Constants.GetIntValue(0),
                HandleMessage,
                node);
        }

#region ECG Communication
        protected override void SetNodeEnabled(bool enabled, NetworkLayout.NetworkNode node)
        {
            // Unlock, write and lock are called in that order on one bank, the same sequence
            // SetNodeMinDimLevel uses.
            base.UnlockMemoryBank((ushort)Constants.GetIntValue(5), node);

            var writeData = new byte[Constants.GetIntValue(0)];
            // Convert.ToByte on a bool gives 1 for true and 0 for false.
            writeData[Constants.GetIntValue(1)] = Convert.ToByte(enabled);
            base.WriteMemoryBank(
                (ushort)Constants.GetIntValue(5), (byte)Constants.GetIntValue(13),
                writeData,
                node);

            base.LockMemoryBank((ushort)Constants.GetIntValue(5), node);
        }


        protected override void HandleMessage(CommLayerInterface.CommunicationMessage message)
        {
            // Compares the whole byte with a table entry, with no mask or shift as in the base
            // class.
            AddEnabledRow(message.Data[Constants.GetIntValue(1)] == Constants.GetIntValue(0));
        }


        protected override void SetNodeMinDimLevel(int value, NetworkLayout.NetworkNode node)
        {
            base.UnlockMemoryBank((ushort)Constants.GetIntValue(5), node);

            var writeData = new byte[Constants.GetIntValue(0)];
            // Same scaling as the base class, written to the offset RefreshNode reads, so
            // OnMessageReceived divides it back.
            writeData[Constants.GetIntValue(1)] = (byte)(value * Constants.GetIntValue(2));
            base.WriteMemoryBank(
                (ushort)Constants.GetIntValue(5), (byte)Constants.GetIntValue(3),
                writeData,
                node);

            base.LockMemoryBank((ushort)Constants.GetIntValue(5), node);
        }


        protected override void ValidateNode(NetworkLayout.NetworkNode node)
        {
            // Reads a different bank from the base ValidateNode; node is captured because the
            // callback receives only the message.
            base.ReadMemoryBank(
                (ushort)Constants.GetIntValue(14),
                (byte)Constants.GetIntValue(3),
                (byte)Constants.GetIntValue(0),
                m =>
                {
                    OnPhysicalMinDimLevelReceived(m, node);
                },
                node);
        }


        protected override void OnPhysicalMinDimLevelReceived(CommLayerInterface.CommunicationMessage message,
                                                               NetworkLayout.NetworkNode node)
        {
            int minLumLvl = message.Data[Constants.GetIntValue(1)];
            // Uses the same arc-power-to-light-level conversion as the base override.
            minLumLvl = Utility.Dali.ArcPowerToLightLevel(minLumLvl);
            AddPhysicalMinDimLevelRow(minLumLvl);
        }

#endregion
    }
