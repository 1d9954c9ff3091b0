namespace CapabilitiesModule
{
    using System;

    /// <summary>
    /// Represents a sub capability with a version.
    /// </summary>
    public class VersionedSubCapability : IEquatable<VersionedSubCapability>, ICloneable
    {
        /// <summary>
        /// Gets or sets the sub capability.
        /// </summary>
        /// <value>The sub capability.</value>
        public SubCapability SubCapability { get; set; }

        /// <summary>
        /// Gets or sets the memory bank identifier.
        /// </summary>
        public ushort MemoryBankId { get; set; }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>The version.</value>
        public MemoryBankVersion Version { get; set; }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public object Clone()
        {
            // SubCapability and MemoryBankId are copied as they are. Version gets a new
            // MemoryBankVersion with the same last location and content version.
            return new VersionedSubCapability
            {
                SubCapability = SubCapability,
                MemoryBankId = MemoryBankId,
                Version = (MemoryBankVersion)Version.Clone()
            };
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        ///   <c>true</c> if the current object is equal to the <paramref name="other"/> parameter;
        /// otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(VersionedSubCapability other)
        {
            if (other == null)
            {
                return false;
            }

            // Two instances are equal only when the sub capability and bank id match and the
            // versions match by value through MemoryBankVersion.Equals.
            if (SubCapability == other.SubCapability && MemoryBankId == other.MemoryBankId)
            {
                return this.Version.Equals(other.Version);
            }

            return false;
        }
    }
}
