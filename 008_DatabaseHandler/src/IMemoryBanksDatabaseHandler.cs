namespace DatabaseHandler
{
    /// <summary>
    /// Memory-bank layouts of the device catalogue, as the DALI and NFC readers look them up.
    /// </summary>
    public interface IMemoryBanksDatabaseHandler
    {
        void ValidateDatabaseConnection();

        bool CheckIfMemoryBankIsSupported(int memoryBankId, int memoryBankMajorVersion, int memoryBankMinorVersion);

        MemoryBanksDatabaseHandler.ParameterValues GetParameterValues(int memoryBankId, int memoryBankMajorVersion, int memoryBankMinorVersion, string parameterName);

        MemoryBanksDatabaseHandler.ParameterValues GetParameterValues(int memoryBankId, int memoryBankMajorVersion, string parameterName);
    }
}
