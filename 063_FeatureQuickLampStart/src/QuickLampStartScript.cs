/*
 * Device-specific quick lamp start script. It reads the state as one byte at QLS_ENABLE_OFFSET in
 * the FLUO_ZENTEVIK_CONTROLS_DC memory bank. It writes the state through the FLUO_CMD_ENTRY
 * command entry with sub id SET_QLS_COMMAND and a one-byte parameter.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;
using Utility.Types;

internal partial class QuickLampStartScript : QuickLampStartScriptBase
{
    private const ushort FLUO_ZENTEVIK_CONTROLS_DC = 0xC933;
    private const byte QLS_ENABLE_OFFSET = 0x0A;
    private const ushort FLUO_CMD_ENTRY = 0xC932;
    private const byte SET_QLS_COMMAND = 0x65;
    private const byte SET_QLS_ENABLE_PARAM = 0x00;
    private const byte SET_QLS_DISABLE_PARAM = 0x01;

    internal QuickLampStartScript(ICommunicationManager commManager) : base(commManager) { }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>()
               {
                   FLUO_ZENTEVIK_CONTROLS_DC
               };
    }

    protected override void ReadEnabledState(NetworkNode node)
    {
        ReadMemoryBank(FLUO_ZENTEVIK_CONTROLS_DC, QLS_ENABLE_OFFSET, sizeof(byte), ReadCallback, node);
        return;

        void ReadCallback(CommunicationMessage message)
        {
            // parameter is a boolean
            bool enabled = Convert.ToBoolean(message.Data[0]);
            // Convert.ToBoolean treats any nonzero byte as true, and the row added here is what
            // the data handler later reads.
            AppendEnabledRow(enabled);
        }
    }

    protected override void WriteEnabledState(bool enabled, NetworkNode node)
    {
        // True maps to SET_QLS_ENABLE_PARAM and false to SET_QLS_DISABLE_PARAM, so the byte sent
        // is 0x00 for enabled and 0x01 for disabled.
        byte enabledParam = (byte)(enabled ? SET_QLS_ENABLE_PARAM : SET_QLS_DISABLE_PARAM);

        const ushort entryId = FLUO_CMD_ENTRY;
        const byte subId = SET_QLS_COMMAND;
        byte[] cmdParams = {enabledParam};
        WriteCommandEntry(entryId, subId, cmdParams, node, true);
    }
}
