namespace FeatureDeviceInfo
{
    /// <summary>
    /// The bank that holds the identity texts.
    /// </summary>
    internal enum DeviceMemoryBanks : ushort
    {
        Model = 0x6600
    }

    /// <summary>
    /// Where each text starts: one after the other from the first address after the bank's header
    /// (last address, checksum, lock byte), each taking its size.
    /// </summary>
    internal enum DataOffsetAddress : byte
    {
        Model = 3,
        Label = Model + DataSize.Model,
        OrderCode = Label + DataSize.Model,
        LedRefBinning = OrderCode + DataSize.OrderCode,
        LedColorCode = LedRefBinning + DataSize.LedRefBinning,
        LedBinCode = LedColorCode + DataSize.LedColorCode
    }

    /// <summary>
    /// Size of each text in bytes, the lengths the view model allows; the label has the model's
    /// size and the LED bin code the reference bin's.
    /// </summary>
    internal enum DataSize : byte
    {
        Model = 64,
        OrderCode = 10,
        LedRefBinning = 11,
        LedColorCode = 10
    }

    internal static class Constants
    {
        /// <summary>
        /// Fills a text up to its size when written and is trimmed off when read.
        /// </summary>
        internal const char DEFAULT_PAD_CHAR = ' ';
    }
}
