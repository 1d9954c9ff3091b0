using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureStartFadeUpTime;
using System;
using System.Data;
using Utility;
using String = System.String;

/// <summary>
/// Data handler for Adjustable startup time to handle communication with device and saving data into database.
/// </summary>
internal class StartUpFadeTimeDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="StartUpFadeTimeDataHandler"/> class.
    /// </summary>
    /// <param name="viewModel">View Model</param>
    public StartUpFadeTimeDataHandler(AdjustableStartupTimeViewModel viewModel)
        : base(viewModel, FeatureSet.StartUpFadeTime)
    { }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// The hard cast throws if the base model is of another type.
    /// </summary>
    private AdjustableStartupTimeViewModelData Model
    {
        get
        {
            return (AdjustableStartupTimeViewModelData)base.Model;
        }
    }

    private AdjustableStartupTimeViewModelData TempModel
    {
        get
        {
            return (AdjustableStartupTimeViewModelData)base.TempModel;
        }
    }

    #endregion Properties

    #region Methods

    #region Data to Database

    /// <summary>
    /// Gets a value indicating whether the data is allowed to save.
    /// </summary>
    /// <returns>True, if validation is successful. Otherwise returns false.</returns>
    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    /// <summary>
    /// Converts Feature ViewModel object to Feature Data in order to save data in to database.
    /// </summary>
    /// <remarks>If validation fails then error message is displayed.</remarks>
    /// <param name="allowSaving">Specifies whether data can be saved or not.</param>
    /// <returns>Returns Feature data when the feature data can be saved. In case of validation error it returns null.</returns>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        // On invalid data the error is reported and an empty FeatureData is returned, not null as
        // the summary says; allowSaving is not read.
        FeatureItemData item;
        FeatureData featureData = new FeatureData(this.FeatureId, this.Model.FeatureIdExtension, this.Model.FeatureVersion);
        if (!this.Model.IsValid)
        {
            string errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, this.FeatureId);
            base.InvokeErrorMessage(errorMessage);
            return featureData;
        }

        // Saves one row in one Int32 column named like the item, which is the shape SetFeatureData
        // reads back.
        DataTable startupAdjustableDataTable = new DataTable();
        item = new FeatureItemData();
        item.ItemName = FeatureSet.StartUpFadeTime.StartUpFadeTimeLevel;
        startupAdjustableDataTable.Columns.Add(FeatureSet.StartUpFadeTime.StartUpFadeTimeLevel, typeof(System.Int32));
        startupAdjustableDataTable.Rows.Add(Model.AstValue.Value);
        item.FeatureData = startupAdjustableDataTable;
        featureData.ItemData.Add(item.ItemName, item);

        return featureData;
    }

    #endregion Data to Database

    #region Data from Database

    /// <summary>
    /// Converts Feature Data to Feature View Model in order to display data in UI.
    /// </summary>
    /// <param name="data">Data to be converted in to View Model object.</param>
    /// <param name="allowLoadingEnabled">Specifies whether the HasEnabled state can be loaded from the HOST Data Base.</param>
    /// <param name="allowLoadingConfiguration">Specifies whether the configuration data can be loaded from the HOST Data Base.</param>
    /// <returns>Feature View Model or null if the Feature Data is null or cannot be converted.</returns>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // data is dereferenced without a null check, so null data throws here.
        if (!data.ItemData.ContainsKey(FeatureSet.StartUpFadeTime.StartUpFadeTimeLevel))
        {
            string errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, this.FeatureId);
            base.InvokeErrorMessage(errorMessage);
            return null;
        }

        // Works on a clone so the live model stays unchanged until the caller adopts the result.
        AdjustableStartupTimeViewModelData tempValue = (AdjustableStartupTimeViewModelData)this.Model.Clone();
        tempValue.Validate();

        DataTable aSTDataTable = data.ItemData[FeatureSet.StartUpFadeTime.StartUpFadeTimeLevel].FeatureData;

        if (allowLoadingConfiguration)
        {
            // Throws if the stored table has no rows or a null cell; only the first row is read.
            tempValue.AstValue.Value = aSTDataTable.Rows[0].Field<Int32>(FeatureSet.StartUpFadeTime.StartUpFadeTimeLevel);
        }

        return tempValue;
    }

    #endregion Data from Database

    #region Device Communication

    /// <summary>
    /// Reads adjustable startup time feature value from the device
    /// </summary>
    public override void ReadConfiguration()
    {
        // The cast requires the base script to derive from StartUpFadeTimeScript.
        StartUpFadeTimeScript astScript = (StartUpFadeTimeScript)base.Script;
        this.ExecuteReadWriteFunction(
                () => astScript.QueueRead(this.ReadNode), FeatureSet.StartUpFadeTime.StartUpFadeTimeLevel);
    }

    /// <summary>
    /// Writes adjustable startup time feature value to device
    /// </summary>
    public override void WriteConfiguration()
    {
        StartUpFadeTimeScript astScript = (StartUpFadeTimeScript)base.Script;
        this.ExecuteReadWriteFunction(
                () => astScript.QueueWrite(this.Model.AstValue.Value, this.WriteNode), FeatureSet.StartUpFadeTime.StartUpFadeTimeLevel);
    }

    /// <summary>
    /// Check if a particular data has been received.
    /// </summary>
    /// <remarks>
    /// This is called only after ReadConfiguration and HandleFeatureDataReceived is overridden
    ///  in the child class that inherits this.
    /// </remarks>
    /// <param name="featureName">Type of feature for which configuration has to be checked.</param>
    public override void HandleFeatureDataReceived(String featureName)
    {
        // Data goes into TempModel, not Model, leaving the edited values in place until the base
        // class decides.
        DataTable result = base.Script.GetData(featureName);
        if (featureName == FeatureSet.StartUpFadeTime.StartUpFadeTimeLevel)
        {
            // Assumes the read put at least one row in the table; an empty result throws.
            this.TempModel.AstValue.Value = result.Rows[0].Field<Int32>(FeatureSet.StartUpFadeTime.StartUpFadeTimeLevel);
        }
    }

    #endregion Device Communication

    #endregion Methods
}
