namespace CapabilitiesModule
{
    using System;

    /// <summary>
    /// Represents a memory bank version.
    /// </summary>
    public class MemoryBankVersion : IEquatable<MemoryBankVersion>, ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryBankVersion"/> class.
        /// </summary>
        /// <param name="lastLocation">The last location.</param>
        /// <param name="contentVersion">Version of the content.</param>
        public MemoryBankVersion(int lastLocation, int contentVersion)
        {
            // Both values are set only here. The setters are private, so an instance never changes
            // after construction, and copies and equality depend only on these two numbers.
            this.LastLocation = lastLocation;
            this.ContentVersion = contentVersion;
        }

        /// <summary>
        /// Gets the last location.
        /// </summary>
        public int LastLocation { get; private set; }

        /// <summary>
        /// Gets the version of the content.
        /// </summary>
        public int ContentVersion { get; private set; }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// <c>true</c> if the current object is equal to the <paramref name="other"/> parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(MemoryBankVersion other)
        {
            if (other == null)
            {
                return false;
            }

            // Versions are equal only when both numbers match. For example, (100, 3) equals (100,
            // 3) but not (100, 4) or (101, 3).
            if (this.LastLocation == other.LastLocation)
            {
                return this.ContentVersion == other.ContentVersion;
            }

            return false;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public object Clone()
        {
            // A new instance with the same two values, so the copy equals the original.
            return new MemoryBankVersion(this.LastLocation, this.ContentVersion);
        }
    }
}
