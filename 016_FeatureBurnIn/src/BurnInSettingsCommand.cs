/*
 * Reads and writes burn-in settings for a network node. Each read override requests a slice of one
 * memory bank and passes a private handler, which turns the reply bytes into a row through the
 * base class's Add methods. Each write override packs a small byte payload and sends it to one
 * shared command entry through WriteCommandEntry. Burn-in time is split into two bytes by a
 * divisor on write and rebuilt with the same divisor on read. Clearing a default sends nothing to
 * the node and only adds a row.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;

internal class BurnInSettingsCommand : BurnInFeatureScript
{
    public BurnInSettingsCommand(ICommunicationManager commManager) : base(commManager)
    {
    }

    /// <summary>
    /// Lists the single bank that all three reads below target, so it must change along with them.
    /// </summary>
    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>
        {
            (ushort)ConstantSource.cu(9)
        };
    }

    protected override void ReadBurnInEnabled(NetworkNode node)
    {
        // The value comes back through the handler passed here, not as a return value, so the row
        // is added only when the reply is handled.
        ReadMemoryBank((ushort)ConstantSource.cu(9), (byte)ConstantSource.cu(5), (byte)ConstantSource.cu(1), ReadBurnInEnabledResponseHandler, node);
    }

    protected override void ReadBurnInLevel(NetworkNode node)
    {
        ReadMemoryBank((ushort)ConstantSource.cu(9), (byte)ConstantSource.cu(2), (byte)ConstantSource.cu(1), ReadBurnInLevelResponseHandler, node);
    }

    protected override void ReadBurnInTime(NetworkNode node)
    {
        // Requests the slice whose first two bytes the time handler combines into one value.
        ReadMemoryBank((ushort)ConstantSource.cu(9), (byte)ConstantSource.cu(10), (byte)ConstantSource.cu(3), ReadBurnInTimeResponseHandler, node);
    }

    protected override void ClearDefaultBurnInTime(NetworkNode node)
    {
        // Sends no request to the node; only a local row is added.
        ResetDefaultBurnInTime();
    }

    protected override void ClearDefaultBurnInLevel(NetworkNode node)
    {
        ResetDefaultBurnInLevel();
    }

    protected override void SetBurnInLevel(int burnInLevel, NetworkNode node)
    { 
        var data = new byte[ConstantSource.cu(3)];

        // Convert.ToByte throws OverflowException for values outside 0 to 255, so an out-of-range
        // level stops here before anything is written.
        data[0] = Convert.ToByte(burnInLevel);
        data[1] = (byte)ConstantSource.cu(5);

        WriteCommandEntry((ushort)ConstantSource.cu(11), (byte)ConstantSource.cu(12), data, node, ConstantSource.cu(1) != 0);
    }

    protected override void SetBurnInTime(int burnInTime, NetworkNode node)
    {
        var data = new byte[ConstantSource.cu(4)];

        // Splits the time into a quotient and a remainder by the divisor that the read handler
        // multiplies by. A quotient above 255 makes Convert.ToByte throw. Index 2 keeps its
        // default zero.
        data[0] = Convert.ToByte(burnInTime / ConstantSource.cu(13));
        data[1] = Convert.ToByte(burnInTime % ConstantSource.cu(13));
        data[3] = (byte)ConstantSource.cu(0);

        WriteCommandEntry((ushort)ConstantSource.cu(11), (byte)ConstantSource.cu(12), data, node, ConstantSource.cu(1) != 0);
    }

    protected override void SetBurnInEnabled(bool featureEnabled, NetworkNode node)
    { 
        var data = new byte[ConstantSource.cu(1)];
        
        // The flag is sent as one of two constant codes in a one-byte payload.
        data[0] = (byte)(featureEnabled == false ? ConstantSource.cu(4) : ConstantSource.cu(3));

        WriteCommandEntry((ushort)ConstantSource.cu(11), (byte)ConstantSource.cu(12), data, node, ConstantSource.cu(1) != 0);
    }

    protected override void SetDefaultBurnInLevel(bool value, NetworkNode node)
    {
        var data = new byte[ConstantSource.cu(1)];
        // All setters write to the same entry, so only this payload byte separates this request
        // from the default-time one.
        data[0] = (byte)ConstantSource.cu(2);
        WriteCommandEntry((ushort)ConstantSource.cu(11), (byte)ConstantSource.cu(12), data, node, ConstantSource.cu(1) != 0);
    }

    protected override void SetDefaultBurnInTime(bool value, NetworkNode node)
    {
        var data = new byte[ConstantSource.cu(1)];
        data[0] = (byte)ConstantSource.cu(1);
        WriteCommandEntry((ushort)ConstantSource.cu(11), (byte)ConstantSource.cu(12), data, node, ConstantSource.cu(1) != 0);
    }

    private void ReadBurnInEnabledResponseHandler(CommunicationMessage message)
    {
        var enable = message.Data[ConstantSource.cu(0)];
        // Any byte other than the compared constant is reported as disabled.
        AddBurnInEnabledRow(enable == ConstantSource.cu(1));
    }

    private void ReadBurnInLevelResponseHandler(CommunicationMessage message)
    {
        var level = message.Data[ConstantSource.cu(0)];
        AddBurnInLevelRow(level);
    }

    private void ReadBurnInTimeResponseHandler(CommunicationMessage message)
    {
        // Reverses the split done in SetBurnInTime: the first byte is multiplied by the divisor
        // and the second byte is added.
        var value = ConstantSource.cu(13) * message.Data[ConstantSource.cu(0)] + message.Data[ConstantSource.cu(1)];
        AddBurnInTimeRow(value);
    }

    private void ResetDefaultBurnInTime()
    {
        AddDefaultBurnInTimeRow(ConstantSource.cu(0) != 0);
    }

    private void ResetDefaultBurnInLevel()
    {
        AddDefaultBurnInLevelRow(ConstantSource.cu(0) != 0);
    }
}
