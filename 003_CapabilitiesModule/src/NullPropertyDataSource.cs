using System.Collections.Generic;

/// <summary>
/// Property data source without property data.
/// </summary>
internal class NullPropertyDataSource : BasePropertyDataSource
{
    /// <summary>
    /// Builds the property data list.
    /// </summary>
    /// <returns>No property entries</returns>
    protected override List<BankEntry> BuildPropertyData()
    {
        // GetEntries returns null here, not an empty list, so callers must check for null.
        return null;
    }
}
