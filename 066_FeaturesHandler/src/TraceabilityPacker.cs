/// <summary>
/// Converts between raw memory-bank bytes and traceability values. It unpacks a 16-bit version word
/// into four fields, builds a five-byte user id with the most significant byte first, and splits or
/// rejoins a 24-bit timestamp with the most significant byte first.
/// </summary>
internal static class TraceabilityPacker
{
    internal static int[] ParseVersionFields(byte versionMsb, byte versionLsb)
    {
        int fullVersion = versionMsb << 8 | versionLsb;
        int[] versionData = new int[4];

        // The fields are 3, 5, 4 and 3 bits wide, and bit 15 is ignored. For example, 0x1234 gives
        // 1, 4, 6 and 4.
        versionData[0] = (fullVersion & 0x7000) >> 12; //0111 0000 0000 0000
        versionData[1] = (fullVersion & 0x0F80) >> 7;  //0000 1111 1000 0000
        versionData[2] = (fullVersion & 0x0078) >> 3;  //0000 0000 0111 1000
        versionData[3] = (fullVersion & 0x0007);       //0000 0000 0000 0111

        return versionData;
    }

    internal static long BuildUserId(byte userIdByte0Msb ,byte userIdByte1, byte userIdByte2, byte userIdByte3,byte userIdByte4Lsb)
    {
        return (((long)userIdByte0Msb << 32) + ((long)userIdByte1 << 24) + ((long)userIdByte2 << 16) + ((long)userIdByte3 << 8) + ((long)userIdByte4Lsb));
    }

    internal static void SplitTimeStamp(int timeStamp, out byte timeStampByte2Lsb, out byte timeStampByte1, out byte timeStampByte0Msb)
    {
        // Only the low 24 bits are kept, and higher bits of timeStamp are discarded.
        timeStampByte2Lsb = (byte) (timeStamp & 0xFF);
        timeStampByte1 = (byte) ((timeStamp >> 8)&0xFF);
        timeStampByte0Msb = (byte) ((timeStamp >> 16) & 0xFF);
    }

    internal static void SetSessionTimeStamp(byte timeStampByte0Msb, byte timeStampByte1, byte timeStampByte2Lsb, FeaturesHandler.TraceabilityRecord record)
    {
        // This is the inverse of SplitTimeStamp: the three bytes are weighted 65536, 256 and 1.
        record.SessionTimeStamp = (timeStampByte0Msb << 16) + (timeStampByte1 << 8) + timeStampByte2Lsb;
    }
}
