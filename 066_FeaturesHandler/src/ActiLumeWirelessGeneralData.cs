/// <summary>
/// Holds seven general device settings as plain fields with get/set accessors that do no checks,
/// all starting at 0 or false. The feature script fills one instance from device replies when
/// reading, and checks an instance's ranges before queuing a write.
/// </summary>
internal class ActiLumeWirelessGeneralData
{
    /// <summary>
    /// Only write validation reads this flag, where true turns on the calibrated setpoint range
    /// check; reading never sets it, so read buffers keep false.
    /// </summary>
    private bool _isEnabled;
    private int _region;
    private int _calibratedSetpoint;
    private int _irChannel;
    private int _setpointCorrectionFactor;
    private int _mode;
    private int _occupancyModeOverride;

    internal bool IsEnabled
    {
        get { return _isEnabled; }
        set { _isEnabled = value; }
    }
    internal int Region
    {
        get { return _region; }
        set { _region = value; }
    }
    internal int CalibratedSetpoint
    {
        get { return _calibratedSetpoint; }
        set { _calibratedSetpoint = value; }
    }
    internal int IrChannel
    {
        get { return _irChannel; }
        set { _irChannel = value; }
    }
    internal int SetpointCorrectionFactor
    {
        get { return _setpointCorrectionFactor; }
        set { _setpointCorrectionFactor = value; }
    }
    internal int Mode
    {
        get { return _mode; }
        set { _mode = value; }
    }
    internal int OccupancyModeOverride
    {
        get { return _occupancyModeOverride; }
        set { _occupancyModeOverride = value; }
    }
}
