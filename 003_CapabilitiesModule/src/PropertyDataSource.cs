using System.Collections.Generic;

/// <summary>
/// Provides the default property entries.
/// </summary>
internal class PropertyDataSource : IEntryProvider
{
    #region Public Methods

    /// <summary>
    /// Gets the property entries.
    /// </summary>
    /// <returns>The property entries</returns>
    public List<BankEntry> GetEntries()
    {
        // Each call builds a new list unless a subclass overrides BuildPropertyData.
        return this.BuildPropertyData();
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Builds the property data list.
    /// </summary>
    /// <returns>The property entries</returns>
    protected virtual List<BankEntry> BuildPropertyData()
    {
        List<BankEntry> propertyData = new List<BankEntry>();
        this.AddDefaultProperties(propertyData);
        return propertyData;
    }

    /// <summary>
    /// Adds the default properties.
    /// </summary>
    /// <param name="propertyData">propertyData</param>
    protected virtual void AddDefaultProperties(List<BankEntry> propertyData)
    {
        // Each entry takes a parameter and two values from ValueTable. Entries are added in the
        // order first, second, third.
        BankEntry firstEntry = new PropertyEntry((ConfigParameter)ValueTable.Get(15), ValueTable.Get(24), ValueTable.Get(5));
        BankEntry secondEntry = new PropertyEntry((ConfigParameter)ValueTable.Get(11), ValueTable.Get(69), ValueTable.Get(0));
        BankEntry thirdEntry = new PropertyEntry((ConfigParameter)ValueTable.Get(12), ValueTable.Get(75), ValueTable.Get(0));
        propertyData.Add(firstEntry);
        propertyData.Add(secondEntry);
        propertyData.Add(thirdEntry);
    }

    #endregion
}
