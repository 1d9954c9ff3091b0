/*
 * Defines strategies that make a node commit data to non-volatile memory and report completion
 * through EepromStored. StoreStrategyFactory picks one from the node's protocol type and the
 * requested store kind. DALI nodes get a sequence of register writes, and every other protocol
 * gets the no-op, which raises the event at once. Both register sequences write the lock byte to
 * the lock address, then the command data, then the unlock byte with a callback. That callback
 * waits 200 ms and raises the event only if the response echoes the unlock byte. Subscribe to
 * EepromStored before calling DoCommand, because the no-op raises it synchronously.
 */
using System;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;

namespace DevLayer
{
    /// <summary>
    /// Base for the store strategies, and subclasses report completion only through
    /// RaiseEepromStored.
    /// </summary>
    internal abstract class EepromStoreStrategy
    {
        internal event EventHandler EepromStored;

        internal abstract void DoCommand(NetworkNode node);

        protected void RaiseEepromStored()
        {
            var handler = EepromStored;
            handler?.Invoke(this, new EventArgs());
        }
    }

    /// <summary>
    /// Between lock and unlock it writes store command 0x01 to register 0x03.
    /// </summary>
    class NvramStoreOperation : EepromStoreStrategy
    {
        private const ushort COMMAND_STORE_TO_NVRAM = 0x5600;
        private const byte LOCK_ADDR = 0x02;
        private const byte UNLOCK_BYTE = 0x55;
        private const byte LOCK_BYTE = 0xFF;
        private const byte ACTIVATION_STATUCS_ADDR = 0x04;
        private const byte STORE_TO_EEPROM_COMMAND = 0x01;

        internal override void DoCommand(NetworkNode node)
        {
            DoActualDaliCmd(node);
        }

        private void DoActualDaliCmd(NetworkNode node)
        {
            var commDevice = CommunicationManager.Instance;
            // The writes are queued in order without callbacks, and only the final unlock write
            // reports back.
            commDevice.DataContainerWrite(node, (ushort)DaliDataContainer.REGISTER,
                LOCK_ADDR, new[] { LOCK_BYTE }, null, null);

            commDevice.DataContainerWrite(node, (ushort)DaliDataContainer.REGISTER,
                0x03, new[] { STORE_TO_EEPROM_COMMAND }, null, null);

            commDevice.DataContainerWrite(node, (ushort)DaliDataContainer.REGISTER,
                LOCK_ADDR, new[] { UNLOCK_BYTE }, OnUnlockWritten, null);
        }

        /// <summary>
        /// A null message, or an echo other than the unlock byte, ends here with no event, so the
        /// caller is not notified.
        /// </summary>
        private void OnUnlockWritten(CommunicationMessage message)
        {
            if (message == null)
                return;
            if (message.Data[0] != UNLOCK_BYTE)
                return;
            // The calling thread is blocked for 200 ms before subscribers are told that the store
            // is done.
            System.Threading.Thread.Sleep(200);
            RaiseEepromStored();
        }
    }

    /// <summary>
    /// Between lock and unlock it clears register 0x03, then writes store command 0x0C to the
    /// command address and its checksum to the checksum address.
    /// </summary>
    class ParameterStoreOperation : EepromStoreStrategy
    {
        private const ushort GENERIC_COMMAND_ENTRY = 0xC802;
        private const byte LOCK_ADDR = 0x02;
        private const byte UNLOCK_BYTE = 0x55;
        private const byte LOCK_BYTE = 0xFF;
        private const byte PARAM_ADDR = 0x04;
        private const byte COMMAND_ADDR = 0x0C;
        private const byte CHECKSUM_ADDR = 0x0D;
        private const byte STORE_TO_EEPROM_COMMAND = 0x0C;

        internal override void DoCommand(NetworkNode node)
        {
            DoActualDaliCmd(node);
        }

        private void DoActualDaliCmd(NetworkNode node)
        {
            byte storeDataCommandChecksumValue = 0;
            var commDevice = CommunicationManager.Instance;
            // The checksum is taken over the one-byte command alone, and it is written to the
            // checksum address after the command.
            storeDataCommandChecksumValue = Calculation.CalculateCheckSum(new byte[] {STORE_TO_EEPROM_COMMAND});

            commDevice.DataContainerWrite(node, (ushort)DaliDataContainer.REGISTER,
                LOCK_ADDR, new[] {LOCK_BYTE}, null, null);

            commDevice.DataContainerWrite(node, (ushort)DaliDataContainer.REGISTER,
                0x03, new byte[] { 0x00 }, null, null);

            commDevice.DataContainerWrite(node, (ushort)DaliDataContainer.REGISTER,
                COMMAND_ADDR, new[] { STORE_TO_EEPROM_COMMAND }, null, null);

            commDevice.DataContainerWrite(node, (ushort)DaliDataContainer.REGISTER,
                CHECKSUM_ADDR, new[] { storeDataCommandChecksumValue }, null, null);

            // Unlock is written last, so its echo confirms that the earlier writes in the sequence
            // were sent.
            commDevice.DataContainerWrite(node, (ushort)DaliDataContainer.REGISTER,
                LOCK_ADDR, new[] {UNLOCK_BYTE}, OnUnlockWritten, null);
        }


        private void OnUnlockWritten(CommunicationMessage message)
        {
            if (message == null)
                return;
            if (message.Data[0] != UNLOCK_BYTE)
                return;
            System.Threading.Thread.Sleep(200);
            RaiseEepromStored();
        }
    }

    /// <summary>
    /// Used wherever no register sequence applies, and it signals completion at once.
    /// </summary>
    class NoOpStoreOperation : EepromStoreStrategy
    {
        internal override void DoCommand(NetworkNode node)
        {
            RaiseEepromStored();
        }
    }

    static class StoreStrategyFactory
    {
        /// <summary>
        /// A DALI node picks its strategy from the store kind, while ERP and any other protocol
        /// always get the no-op.
        /// </summary>
        internal static EepromStoreStrategy CreateOperation(NetworkNode node, DeviceLayerInterface.StoreSubmbToNvram storeSubmbToNvram)
        {
            switch (node.Type)
            {
                case ProtocolType.DALI:
                    return CreateOperation(storeSubmbToNvram);
                case ProtocolType.ERP:
                default:
                    return new NoOpStoreOperation();
            }
        }

        /// <summary>
        /// SaveGroupDimmingSubmb maps to the parameter sequence, GroupEqualization to the NVRAM
        /// sequence, and any other value to the no-op.
        /// </summary>
        private static EepromStoreStrategy CreateOperation(DeviceLayerInterface.StoreSubmbToNvram storeSubmbToNvram)
        {
            switch (storeSubmbToNvram)
            {
                case DeviceLayerInterface.StoreSubmbToNvram.SaveGroupDimmingSubmb:
                    return new ParameterStoreOperation();
                case DeviceLayerInterface.StoreSubmbToNvram.GroupEqualization:
                    return new NvramStoreOperation();
                default:
                    return new NoOpStoreOperation();
            }
        }
    }
}
