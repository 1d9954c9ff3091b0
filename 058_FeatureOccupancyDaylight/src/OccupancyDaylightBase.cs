/*
 * Reads and writes the occupancy and daylight settings held in two device memory banks, DevConfig
 * and SysConfig. ReadOccupancySettings creates a fresh data holder and issues two reads whose
 * replies both go to HandleMessage. Each reply fills one half of the holder, and once both halves
 * have arrived, in either order, the handled reply adds a value row. ApplyOccupancySettings writes
 * the same fields back, wrapping each bank in an unlock, write, lock sequence.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using NetworkLayout;
using Utility;
using CommLayerInterface;
using System.Timers;

#region FeatureCommManager
internal class OccupancyDaylightBase : OccupancyDaylightScript
{
    /// <summary>
    /// HandleMessage dereferences this holder, so it is only usable after ReadOccupancySettings has
    /// created it.
    /// </summary>
    private OccupancyDaylightData _occupancyDaylightData;

    #region  Constructors ----------------------------------------------------------------------------

    internal OccupancyDaylightBase(ICommunicationManager commManager)
        : base(commManager)
    {
    }
    #endregion End of Constructor

    #region StateInformation:I/Fs-BaseClass

    /// <summary>
    /// This Method is Used to  Get State Information from the Device  
    /// </summary>
    /// <param name="node"></param>
    protected override void ReadOccupancySettings(NetworkNode node)
    {
        // A new holder starts with both "set" flags false, so values left over from an earlier
        // read cannot trigger an early AddValueRow.
        _occupancyDaylightData = new OccupancyDaylightData();

        // Seven bytes starting at HoldTime are read; HandleMessage uses offsets 0 to 2 and offset
        // 6.
        ReadMemoryBank(Constants.MemoryBankAddress.DevConfig, (byte)Constants.MemoryAddress.HoldTime,
            7, HandleMessage, node);
        // Six bytes are read here, but only the first three are used as flags.
        ReadMemoryBank(Constants.MemoryBankAddress.SysConfig, (byte)Constants.MemoryAddress.R6LedIndicator,
            6, HandleMessage, node);
    }
    protected override void HandleMessage(CommunicationMessage message)
    {
        // The two replies are told apart by bank (DC), not by address.
        if (message.DC == Constants.MemoryBankAddress.DevConfig)
        {
            int holdTime = message.Data[0];
            int prolongTime = message.Data[1];
            int graceFading = message.Data[2];
            // Offset 6 of the seven-byte block holds the background light level; offsets 3 to 5
            // are read but ignored.
            int backgroundLightLevel = message.Data[6];
            _occupancyDaylightData.SetLightingParameters(holdTime, prolongTime, graceFading, backgroundLightLevel);
        }
        else if (message.DC == Constants.MemoryBankAddress.SysConfig)
        {
            bool ledIndicator, occupancy, daylightBasedControl;
            // Only the exact value 1 counts as true, so a stored 2 reads as false.
            ledIndicator = message.Data[0] == 1;
            occupancy = message.Data[1] == 1;
            daylightBasedControl = message.Data[2] == 1;

            _occupancyDaylightData.SetControlFlags(ledIndicator, occupancy, daylightBasedControl);
        }

        // Both halves are required. If the SysConfig reply comes first, only the flags are set and
        // no row is added; the later DevConfig reply then adds the row.
        if (_occupancyDaylightData.IsHoldTimeSet == true && _occupancyDaylightData.IsLedIndicatorSet == true)
        {
            AddValueRow(_occupancyDaylightData.HoldTime, _occupancyDaylightData.ProlongTime, 
                _occupancyDaylightData.GraceFading, _occupancyDaylightData.BackgroundLightLevel, 
                _occupancyDaylightData.LedIndicator, _occupancyDaylightData.Occupancy, _occupancyDaylightData.DaylightBasedControl);

        }
    }
   
    /// <summary>
    /// This Method is used For Occupancy DayLight configuration parameters Download into the device
    /// </summary>
    /// <param name="ledIndicator"></param>
    /// <param name="occupancy"></param>
    /// <param name="daylightBasedControl"></param>
    /// <param name="node"></param>
    protected override void ApplyOccupancySettings(int holdTime, int prolongTime, int graceFading,
        int backgroundLightLevel, bool ledIndicator, bool occupancy, bool daylightBasedControl, NetworkNode node)
    {
        // Offsets 0 to 2 and offset 6 are written; offsets 3 to 5 are left as they are.
        byte[] holdData = new byte[3];
        // In the default unchecked context the cast keeps the low 8 bits, so 300 is written as 44.
        holdData[0] = (byte)holdTime;
        holdData[1] = (byte)prolongTime;
        holdData[2] = (byte)graceFading;

        // The bank is unlocked before the writes and locked again after them.
        UnlockMemoryBank(Constants.MemoryBankAddress.DevConfig, node);
        WriteMemoryBank(Constants.MemoryBankAddress.DevConfig, (byte)Constants.MemoryAddress.HoldTime, holdData, node);
        // This single-byte write goes to HoldTime + 6, the same offset HandleMessage reads the
        // background light level from.
        WriteMemoryBank(Constants.MemoryBankAddress.DevConfig, (byte)(Constants.MemoryAddress.HoldTime + 6), new[] { (byte)backgroundLightLevel }, node);
        LockMemoryBank(Constants.MemoryBankAddress.DevConfig, node);

        // Only offsets 0 to 2 of the SysConfig block are written; offsets 3 to 5 are left as they are.
        byte[] data = new byte[3];

        // Each bool becomes 1 or 0, which is the inverse of the == 1 test in HandleMessage.
        data[2] = (byte)((daylightBasedControl == true) ? 1 : 0);
        data[1] = (byte)((occupancy == true) ? 1 : 0);
        data[0] = (byte)((ledIndicator == true) ? 1 : 0);

        UnlockMemoryBank(Constants.MemoryBankAddress.SysConfig, node);
        // The byte order in data matches the offsets HandleMessage reads, with the LED indicator
        // at 0, occupancy at 1 and daylight control at 2.
        WriteMemoryBank(Constants.MemoryBankAddress.SysConfig, (byte)Constants.MemoryAddress.R6LedIndicator, data, node);
        LockMemoryBank(Constants.MemoryBankAddress.SysConfig, node);
    }

    #endregion

    #region Metadata
    /// <summary>
    /// This function returns a list of memory banks (as unsigned shorts)
    /// that this feature communicates with.  It is used to validate custom
    /// memory bank communications.
    /// </summary>
    /// <returns>(List<ushort>)(Enum)</returns>
    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>()
			{
                Constants.MemoryBankAddress.DevConfig,
                Constants.MemoryBankAddress.SysConfig
			};
    }

    #endregion

    #region Data

    /// <summary>
    /// Collects the two read replies. Each setter stores its values and marks its half as complete.
    /// </summary>
    internal class OccupancyDaylightData
    {
        public int HoldTime { get; private set; }
        public int ProlongTime { get; private set; }
        public int GraceFading { get; private set; }
        public int BackgroundLightLevel { get; private set; }
        public bool LedIndicator { get; private set; }
        public bool Occupancy { get; private set; }
        public bool DaylightBasedControl { get; private set; }
        public bool IsHoldTimeSet { get; private set; }
        public bool IsLedIndicatorSet { get; private set; }

        public void SetLightingParameters(int holdTime, int prolongTime, int graceFading, int backgroundLightLevel)
        {
            HoldTime = holdTime;
            ProlongTime = prolongTime;
            GraceFading = graceFading;
            BackgroundLightLevel = backgroundLightLevel;
            // HandleMessage checks this flag before adding a row.
            IsHoldTimeSet = true;
        }

        public void SetControlFlags(bool ledIndicator, bool occupancy, bool daylightBasedControl)
        {
            LedIndicator = ledIndicator;
            Occupancy = occupancy;
            DaylightBasedControl = daylightBasedControl;
            // HandleMessage checks this flag before adding a row.
            IsLedIndicatorSet = true;
        }
    }

    #endregion

}
#endregion
