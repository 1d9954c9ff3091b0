namespace CapabilitiesModule
{
    /// <summary>
    /// Represents the result of a get for sub capabilities.
    /// </summary>
    public class SubCapabilityResult
    {
        /// <summary>
        /// Initializes a new instance of the SubCapabilityResult class.
        /// </summary>
        public SubCapabilityResult (string subCapabilityName, ushort memoryBankId, int memoryBankLastLocation, int memoryBankVersion)
        {
			// Every property is assigned only here, and the private setters keep a result
			// unchanged once built. No argument is checked, so a null name or a negative location
			// is stored as given.
			SubCapabilityName = subCapabilityName;
			MemoryBankId = memoryBankId;
			MemoryBankLastLocation = memoryBankLastLocation;
			MemoryBankVersion = memoryBankVersion;
        }

		/// <summary>
		/// Gets the name of the sub capability.
		/// </summary>
		public string SubCapabilityName { get; private set; }

		/// <summary>
		/// Gets the id of the memory bank.
		/// </summary>
		public ushort MemoryBankId { get; private set; }

		/// <summary>
		/// Gets the last location of the memory bank.
		/// </summary>
		public int MemoryBankLastLocation { get; private set; }

		/// <summary>
		/// Gets the version of the memory bank.
		/// </summary>
		public int MemoryBankVersion { get; private set; }
    }
}
