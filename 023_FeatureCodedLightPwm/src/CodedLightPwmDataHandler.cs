/*
 * Moves a PWM coded-light configuration between three forms: the feature view model, DataTable
 * items stored by name inside a FeatureData, and requests queued on the feature script against a
 * read or write node. SetFeatureData checks that every required item is present. It then parses
 * the duty cycles, ten offset tables and two scalar values into a clone of the current model and
 * returns that clone validated. GetFeatureData builds the same tables back from the model, so the
 * two paths must agree on item names, column names and cell types. ReadConfiguration and
 * WriteConfiguration queue one script call per item, and HandleFeatureDataReceived parses each
 * item the script hands back into the temporary model.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

// Necessary to avoid collisions with the different parameters that are called Offset
using Offset = FeatureCodedLightPwm.Offset;
using CommLayerInterface;
using FeatureCodedLightPwm;


/// <summary>
/// Works against two models from the base class. Model is read for saving and writing and is cloned
/// for loading. TempModel is the model that HandleFeatureDataReceived fills from script results.
/// </summary>
internal class CodedLightPwmDataHandler : FeatureGenerics.DataHandler.FeatureDataHandlerBase, FeatureGenerics.DataHandler.IFileDataHandler
{
    #region Properties

    /// <summary>
    /// Typed view of the base Model. The cast throws InvalidCastException if the base holds any
    /// other model type, so every method below relies on the base carrying a
    /// CodedLightPwmViewModelData.
    /// </summary>
    private CodedLightPwmViewModelData ViewModel
    { get { return (CodedLightPwmViewModelData)Model; } }

    /// <summary>
    /// Typed view of the base TempModel and the only target of HandleFeatureDataReceived, so values
    /// arriving from the script land here rather than in ViewModel.
    /// </summary>
    private CodedLightPwmViewModelData TemporalViewModel
    { get { return (CodedLightPwmViewModelData)TempModel; } }

    #endregion

    #region Constructors

    /// <summary>
    /// Hands the view model and the CodedLightPwm feature set to the base. The members Model,
    /// TempModel, Script, FeatureId, ReadNode and WriteNode used below are not declared in this
    /// class.
    /// </summary>
    public CodedLightPwmDataHandler(FeatureGenerics.ViewModel.FeatureViewModel viewModel)
                            : base(viewModel, Utility.FeatureSet.CodedLightPwm)
    {
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Returns a validated model built from data, or null after an error message when a required
    /// item is missing. All parsing targets viewModelClone or clones of ViewModel's offset
    /// containers. With allowLoadingConfiguration false, the result is just a validated clone of
    /// the current model. An item whose table lacks an expected column, or holds a cell of another
    /// type, throws out of this method instead of returning null.
    /// </summary>
    public FeatureGenerics.ViewModel.FeatureViewModel SetFeatureData(FeatureGenerics.DataHandler.FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // The key check runs first, so a partial file produces an error message and null instead
        // of a missing-key failure in the indexers below.
        if (!CheckFeatureData(data))
        {
            // The message identifies the feature only by FeatureId. It does not say which item was
            // missing.
            string errorMessage = string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
            string exceptionMessage = null;

            // No exception object exists on this path, so the exception text passed along is null.
            InvokeErrorMessage(errorMessage, exceptionMessage);

            return null;
        }

        // Values not overwritten below keep what the clone took from the current model. This
        // includes a duty cycle whose row is absent from the file.
        CodedLightPwmViewModelData viewModelClone = (CodedLightPwmViewModelData)ViewModel.Clone();

        if (allowLoadingConfiguration)
        {
            // Duty cycles are matched by their percentage column, so row order inside this table
            // does not matter.
            FeatureGenerics.DataHandler.FeatureItemData itemData = data.ItemData[Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues];

            #region Load duty cycles

            ParseDutyCycles(viewModelClone, itemData.FeatureData);

            #endregion

            #region Load Offset10Percent

            itemData = data.ItemData[Utility.FeatureSet.CodedLightPwm.PwmOffsets10Percent];

            // ParseOffsetsResult clears whatever container it receives, so each offset table is
            // parsed into a clone of the current container. The parsed result is then copied into
            // the matching container of viewModelClone.
            viewModelClone.Offset10Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset10Percent.Clone(), itemData.FeatureData));

            #endregion

            #region Load Offset20Percent

            itemData = data.ItemData[Utility.FeatureSet.CodedLightPwm.PwmOffsets20Percent];

            viewModelClone.Offset20Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset20Percent.Clone(), itemData.FeatureData));

            #endregion

            #region Load Offset30Percent

            itemData = data.ItemData[Utility.FeatureSet.CodedLightPwm.PwmOffsets30Percent];

            viewModelClone.Offset30Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset30Percent.Clone(), itemData.FeatureData));

            #endregion

            #region Load Offset40Percent

            itemData = data.ItemData[Utility.FeatureSet.CodedLightPwm.PwmOffsets40Percent];

            viewModelClone.Offset40Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset40Percent.Clone(), itemData.FeatureData));

            #endregion

            #region Load Offset50Percent

            itemData = data.ItemData[Utility.FeatureSet.CodedLightPwm.PwmOffsets50Percent];

            viewModelClone.Offset50Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset50Percent.Clone(), itemData.FeatureData));

            #endregion

            #region Load Offset60Percent

            itemData = data.ItemData[Utility.FeatureSet.CodedLightPwm.PwmOffsets60Percent];

            viewModelClone.Offset60Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset60Percent.Clone(), itemData.FeatureData));

            #endregion

            #region Load Offset70Percent

            itemData = data.ItemData[Utility.FeatureSet.CodedLightPwm.PwmOffsets70Percent];

            viewModelClone.Offset70Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset70Percent.Clone(), itemData.FeatureData));

            #endregion

            #region Load Offset80Percent

            itemData = data.ItemData[Utility.FeatureSet.CodedLightPwm.PwmOffsets80Percent];

            viewModelClone.Offset80Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset80Percent.Clone(), itemData.FeatureData));

            #endregion

            #region Load Offset90Percent

            itemData = data.ItemData[Utility.FeatureSet.CodedLightPwm.PwmOffsets90Percent];

            viewModelClone.Offset90Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset90Percent.Clone(), itemData.FeatureData));

            #endregion

            #region Load Offset100Percent

            itemData = data.ItemData[Utility.FeatureSet.CodedLightPwm.PwmOffsets100Percent];

            viewModelClone.Offset100Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset100Percent.Clone(), itemData.FeatureData));

            #endregion

            #region Load Reference Voltage

            itemData = data.ItemData[Utility.FeatureSet.CodedLightPwm.ReferenceVoltage];

            // A scalar lives in a one-row table whose only column has the item's name. The
            // unboxing cast needs the cell to hold exactly a ushort, so a cell stored as int or
            // any other type throws InvalidCastException.
            viewModelClone.ReferenceVoltage.Value = (ushort)itemData.FeatureData.Rows[(int)GeneralParams.Zero][Utility.FeatureSet.CodedLightPwm.ReferenceVoltage];

            #endregion

            #region Load Calibrated Led Current

            itemData = data.ItemData[Utility.FeatureSet.CodedLightPwm.CalibratedLedCurrent];

            viewModelClone.CalibratedLedCurrent.Value = (ushort)itemData.FeatureData.Rows[(int)GeneralParams.Zero][Utility.FeatureSet.CodedLightPwm.CalibratedLedCurrent];

            #endregion
        }

        // Validation runs whether or not any configuration was loaded into the clone.
        viewModelClone.Validate();

        return viewModelClone;
    }

    /// <summary>
    /// Builds a FeatureData stamped with the model's feature id, id extension and version. When the
    /// model is invalid, it reports an error and returns that object with no items. When
    /// allowSaving is false, it returns the object with no items and no error. Otherwise it adds
    /// thirteen items: the duty cycles, the calibrated LED current, the reference voltage and ten
    /// offset tables. That is the same set CheckFeatureData requires, so saved output passes the
    /// load check.
    /// </summary>
    public FeatureGenerics.DataHandler.FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureGenerics.DataHandler.FeatureData data = new FeatureGenerics.DataHandler.FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

        // Validity is checked before allowSaving, so an invalid model reports an error even when
        // nothing would be saved.
        if (!ViewModel.IsValid)
        {
            string errorMessage = string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
            string exceptionMessage = null;

            InvokeErrorMessage(errorMessage, exceptionMessage);

            return data;
        }

        if (allowSaving)
        {
            #region Duty cycle data

            // Ten rows pair each percentage step with its duty-cycle value. SetFeatureData reads
            // them back through ParseDutyCycles.
            DataTable bitmapsDataTable = GetPwmDutyCycleData();

            FeatureGenerics.DataHandler.FeatureItemData bitmapArraysData = new FeatureGenerics.DataHandler.FeatureItemData
                { ItemName = Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues, FeatureData = bitmapsDataTable };

            // Each item is added under its ItemName, the same string SetFeatureData later uses to
            // look it up. Each name is added only once in this method.
            data.ItemData.Add(bitmapArraysData.ItemName, bitmapArraysData);

            #endregion

            #region Calibrated led current data

            // Scalars are stored as a one-row table whose table name and column name both equal
            // the item name. This is the shape SetFeatureData and HandleFeatureDataReceived read
            // back.
            DataTable calibratedLedCurrentTable = new DataTable(Utility.FeatureSet.CodedLightPwm.CalibratedLedCurrent);

            // The column is typed ushort so the value survives the ushort unboxing cast on the
            // loading side.
            calibratedLedCurrentTable.Columns.Add(Utility.FeatureSet.CodedLightPwm.CalibratedLedCurrent, typeof(ushort));

            calibratedLedCurrentTable.Rows.Add(ViewModel.CalibratedLedCurrent.Value);

            FeatureGenerics.DataHandler.FeatureItemData calibratedLedCurrent = new FeatureGenerics.DataHandler.FeatureItemData
                { ItemName = Utility.FeatureSet.CodedLightPwm.CalibratedLedCurrent, FeatureData = calibratedLedCurrentTable };

            data.ItemData.Add(calibratedLedCurrent.ItemName, calibratedLedCurrent);

            #endregion

            #region Reference voltage data

            DataTable referenceVoltageTable = new DataTable(Utility.FeatureSet.CodedLightPwm.ReferenceVoltage);

            referenceVoltageTable.Columns.Add(Utility.FeatureSet.CodedLightPwm.ReferenceVoltage, typeof(ushort));

            referenceVoltageTable.Rows.Add(ViewModel.ReferenceVoltage.Value);

            FeatureGenerics.DataHandler.FeatureItemData referenceVoltageData = new FeatureGenerics.DataHandler.FeatureItemData
                { ItemName = Utility.FeatureSet.CodedLightPwm.ReferenceVoltage, FeatureData = referenceVoltageTable };

            data.ItemData.Add(referenceVoltageData.ItemName, referenceVoltageData);

            #endregion

            #region Offset data

            // Each offset item goes under its own name, with one row per Offset entry. The ten
            // blocks differ only in item name and source container.
            DataTable offset10DataTable = GetOffsetData(Utility.FeatureSet.CodedLightPwm.PwmOffsets10Percent, ViewModel.Offset10Percent);

            FeatureGenerics.DataHandler.FeatureItemData offsetData = new FeatureGenerics.DataHandler.FeatureItemData
                { ItemName = Utility.FeatureSet.CodedLightPwm.PwmOffsets10Percent, FeatureData = offset10DataTable };

            data.ItemData.Add(offsetData.ItemName, offsetData);

            DataTable offset20DataTable = GetOffsetData(Utility.FeatureSet.CodedLightPwm.PwmOffsets20Percent, ViewModel.Offset20Percent);

            FeatureGenerics.DataHandler.FeatureItemData offsetData2 = new FeatureGenerics.DataHandler.FeatureItemData
                { ItemName = Utility.FeatureSet.CodedLightPwm.PwmOffsets20Percent, FeatureData = offset20DataTable };

            data.ItemData.Add(offsetData2.ItemName, offsetData2);

            DataTable offset30DataTable = GetOffsetData(Utility.FeatureSet.CodedLightPwm.PwmOffsets30Percent, ViewModel.Offset30Percent);

            FeatureGenerics.DataHandler.FeatureItemData offsetData3 = new FeatureGenerics.DataHandler.FeatureItemData
                { ItemName = Utility.FeatureSet.CodedLightPwm.PwmOffsets30Percent, FeatureData = offset30DataTable };

            data.ItemData.Add(offsetData3.ItemName, offsetData3);

            DataTable offset40DataTable = GetOffsetData(Utility.FeatureSet.CodedLightPwm.PwmOffsets40Percent, ViewModel.Offset40Percent);

            FeatureGenerics.DataHandler.FeatureItemData offsetData4 = new FeatureGenerics.DataHandler.FeatureItemData
                { ItemName = Utility.FeatureSet.CodedLightPwm.PwmOffsets40Percent, FeatureData = offset40DataTable };

            data.ItemData.Add(offsetData4.ItemName, offsetData4);

            DataTable offset50DataTable = GetOffsetData(Utility.FeatureSet.CodedLightPwm.PwmOffsets50Percent, ViewModel.Offset50Percent);

            FeatureGenerics.DataHandler.FeatureItemData offsetData5 = new FeatureGenerics.DataHandler.FeatureItemData
                { ItemName = Utility.FeatureSet.CodedLightPwm.PwmOffsets50Percent, FeatureData = offset50DataTable };

            data.ItemData.Add(offsetData5.ItemName, offsetData5);

            DataTable offset60DataTable = GetOffsetData(Utility.FeatureSet.CodedLightPwm.PwmOffsets60Percent, ViewModel.Offset60Percent);

            FeatureGenerics.DataHandler.FeatureItemData offsetData6 = new FeatureGenerics.DataHandler.FeatureItemData
                { ItemName = Utility.FeatureSet.CodedLightPwm.PwmOffsets60Percent, FeatureData = offset60DataTable };

            data.ItemData.Add(offsetData6.ItemName, offsetData6);

            DataTable offset70DataTable = GetOffsetData(Utility.FeatureSet.CodedLightPwm.PwmOffsets70Percent, ViewModel.Offset70Percent);

            FeatureGenerics.DataHandler.FeatureItemData offsetData7 = new FeatureGenerics.DataHandler.FeatureItemData
                { ItemName = Utility.FeatureSet.CodedLightPwm.PwmOffsets70Percent, FeatureData = offset70DataTable };

            data.ItemData.Add(offsetData7.ItemName, offsetData7);

            DataTable offset80DataTable = GetOffsetData(Utility.FeatureSet.CodedLightPwm.PwmOffsets80Percent, ViewModel.Offset80Percent);

            FeatureGenerics.DataHandler.FeatureItemData offsetData8 = new FeatureGenerics.DataHandler.FeatureItemData
                { ItemName = Utility.FeatureSet.CodedLightPwm.PwmOffsets80Percent, FeatureData = offset80DataTable };

            data.ItemData.Add(offsetData8.ItemName, offsetData8);

            DataTable offset90DataTable = GetOffsetData(Utility.FeatureSet.CodedLightPwm.PwmOffsets90Percent, ViewModel.Offset90Percent);

            FeatureGenerics.DataHandler.FeatureItemData offsetData9 = new FeatureGenerics.DataHandler.FeatureItemData
                { ItemName = Utility.FeatureSet.CodedLightPwm.PwmOffsets90Percent, FeatureData = offset90DataTable };

            data.ItemData.Add(offsetData9.ItemName, offsetData9);

            DataTable offset100DataTable = GetOffsetData(Utility.FeatureSet.CodedLightPwm.PwmOffsets100Percent, ViewModel.Offset100Percent);

            FeatureGenerics.DataHandler.FeatureItemData offsetData10 = new FeatureGenerics.DataHandler.FeatureItemData
                { ItemName = Utility.FeatureSet.CodedLightPwm.PwmOffsets100Percent, FeatureData = offset100DataTable };

            data.ItemData.Add(offsetData10.ItemName, offsetData10);

            #endregion
        }

        return data;
    }

    /// <summary>
    /// Saving is allowed exactly when the model reports itself valid, the same condition
    /// GetFeatureData checks before adding any item.
    /// </summary>
    public bool IsDataValidForSaving()
    {
        return ViewModel.IsValid;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Builds the duty-cycle item table with a byte percentage column and a ushort value column. It
    /// holds one row per step from 10 to 100 percent, in ascending order.
    /// </summary>
    private DataTable GetPwmDutyCycleData()
    {
        // Read the values from the viewmodel once again, and write them into the datatable
        DataTable dutyCycleTable = new DataTable(Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues);

        // This literal column name has to match the literal ParseDutyCycles reads. Unlike the
        // other column names, it is not taken from the feature set constants.
        dutyCycleTable.Columns.Add("PwmDutyCyclePercentage", typeof(byte));
        // The value column reuses the item name, and its ushort type matches the cast in
        // ParseDutyCycles.
        dutyCycleTable.Columns.Add(Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues, typeof(ushort));

        // Each row pairs a PwmDutyCyclePercentage step with the model's value for it. Rows follow
        // the step order, but ParseDutyCycles does not depend on that order.
        dutyCycleTable.Rows.Add(PwmDutyCyclePercentage.DutyCycle10Percent, ViewModel.DutyCycle10Percent.Value);
        dutyCycleTable.Rows.Add(PwmDutyCyclePercentage.DutyCycle20Percent, ViewModel.DutyCycle20Percent.Value);
        dutyCycleTable.Rows.Add(PwmDutyCyclePercentage.DutyCycle30Percent, ViewModel.DutyCycle30Percent.Value);
        dutyCycleTable.Rows.Add(PwmDutyCyclePercentage.DutyCycle40Percent, ViewModel.DutyCycle40Percent.Value);
        dutyCycleTable.Rows.Add(PwmDutyCyclePercentage.DutyCycle50Percent, ViewModel.DutyCycle50Percent.Value);
        dutyCycleTable.Rows.Add(PwmDutyCyclePercentage.DutyCycle60Percent, ViewModel.DutyCycle60Percent.Value);
        dutyCycleTable.Rows.Add(PwmDutyCyclePercentage.DutyCycle70Percent, ViewModel.DutyCycle70Percent.Value);
        dutyCycleTable.Rows.Add(PwmDutyCyclePercentage.DutyCycle80Percent, ViewModel.DutyCycle80Percent.Value);
        dutyCycleTable.Rows.Add(PwmDutyCyclePercentage.DutyCycle90Percent, ViewModel.DutyCycle90Percent.Value);
        dutyCycleTable.Rows.Add(PwmDutyCyclePercentage.DutyCycle100Percent, ViewModel.DutyCycle100Percent.Value);

        return dutyCycleTable;
    }

    /// <summary>
    /// Writes the entries of one offset container into a table named tableName, one row per entry
    /// in container order. The five short columns come in the fixed order MinusOne, MinusH, Zero,
    /// PlusH, PlusOne. An empty container yields a table with its columns and no rows.
    /// </summary>
    private DataTable GetOffsetData(string tableName, FeatureGenerics.ViewModel.ContainerParameter<Offset> offsets)
    {
        // Read the values from the viewmodel once again, and write them into the datatable
        DataTable offsetDataTable = new DataTable(tableName);

        // Column names and short types must stay in step with ParseOffsetsResult, which reads each
        // cell back by name with a short unboxing cast.
        offsetDataTable.Columns.Add(Utility.FeatureSet.CodedLightPwm.PwmOffsetsSmallHMinusOneValues, typeof(short));
        offsetDataTable.Columns.Add(Utility.FeatureSet.CodedLightPwm.PwmOffsetsSmallHMinusHValues, typeof(short));
        offsetDataTable.Columns.Add(Utility.FeatureSet.CodedLightPwm.PwmOffsetsSmallHZeroValues, typeof(short));
        offsetDataTable.Columns.Add(Utility.FeatureSet.CodedLightPwm.PwmOffsetsSmallHPlusHValues, typeof(short));
        offsetDataTable.Columns.Add(Utility.FeatureSet.CodedLightPwm.PwmOffsetsSmallHPlusOneValues, typeof(short));

        foreach (Offset offset in offsets.Parameters)
        {
            // Cell order follows the column order above. Each value is read from the entry's
            // parameter object at the moment this runs.
            offsetDataTable.Rows.Add(offset.MinusOne.Value, offset.MinusH.Value, offset.Zero.Value, offset.PlusH.Value, offset.PlusOne.Value);
        }

        return offsetDataTable;
    }

    /// <summary>
    /// Builds the duty-cycle payload for the script. It holds ten PwmLevel objects, each created
    /// with its percentage as a byte and carrying the model's value as RawValue. They run in
    /// ascending order from 10 to 100 percent, mirroring the rows of GetPwmDutyCycleData.
    /// </summary>
    private List<PwmLevel> GetBitmapDataToWrite()
    {
        List<PwmLevel> data = new List<PwmLevel>
                                    {
                                        new PwmLevel((byte)PwmDutyCyclePercentage.DutyCycle10Percent) { RawValue = ViewModel.DutyCycle10Percent.Value },
                                        new PwmLevel((byte)PwmDutyCyclePercentage.DutyCycle20Percent) { RawValue = ViewModel.DutyCycle20Percent.Value },
                                        new PwmLevel((byte)PwmDutyCyclePercentage.DutyCycle30Percent) { RawValue = ViewModel.DutyCycle30Percent.Value },
                                        new PwmLevel((byte)PwmDutyCyclePercentage.DutyCycle40Percent) { RawValue = ViewModel.DutyCycle40Percent.Value },
                                        new PwmLevel((byte)PwmDutyCyclePercentage.DutyCycle50Percent) { RawValue = ViewModel.DutyCycle50Percent.Value },
                                        new PwmLevel((byte)PwmDutyCyclePercentage.DutyCycle60Percent) { RawValue = ViewModel.DutyCycle60Percent.Value },
                                        new PwmLevel((byte)PwmDutyCyclePercentage.DutyCycle70Percent) { RawValue = ViewModel.DutyCycle70Percent.Value },
                                        new PwmLevel((byte)PwmDutyCyclePercentage.DutyCycle80Percent) { RawValue = ViewModel.DutyCycle80Percent.Value },
                                        new PwmLevel((byte)PwmDutyCyclePercentage.DutyCycle90Percent) { RawValue = ViewModel.DutyCycle90Percent.Value },
                                        new PwmLevel((byte)PwmDutyCyclePercentage.DutyCycle100Percent) { RawValue = ViewModel.DutyCycle100Percent.Value },
                                    };

        return data;
    }

    /// <summary>
    /// Packs the offsets for the 10 to 50 percent steps into five CodedLightBuffers.
    /// WriteConfiguration queues them through QueueOffsetWrite, while the 60 to 100 percent half
    /// goes through GetSecondOffsetsDataToWrite and QueueOffsetWriteDirect.
    /// </summary>
    private List<CodedLightBuffers> GetOffsetsDataToWrite()
    {
        List<CodedLightBuffers> offsetList = new List<CodedLightBuffers>();

        offsetList.Add(GetOffsetsParameters(ViewModel.Offset10Percent, (byte)PwmDutyCyclePercentage.DutyCycle10Percent));
        offsetList.Add(GetOffsetsParameters(ViewModel.Offset20Percent, (byte)PwmDutyCyclePercentage.DutyCycle20Percent));
        offsetList.Add(GetOffsetsParameters(ViewModel.Offset30Percent, (byte)PwmDutyCyclePercentage.DutyCycle30Percent));
        offsetList.Add(GetOffsetsParameters(ViewModel.Offset40Percent, (byte)PwmDutyCyclePercentage.DutyCycle40Percent));
        offsetList.Add(GetOffsetsParameters(ViewModel.Offset50Percent, (byte)PwmDutyCyclePercentage.DutyCycle50Percent));

        return offsetList;
    }

    /// <summary>
    /// Same packing as GetOffsetsDataToWrite, for the 60 to 100 percent steps. Together the two
    /// lists cover each of the ten offset containers exactly once.
    /// </summary>
    private List<CodedLightBuffers> GetSecondOffsetsDataToWrite()
    {
        List<CodedLightBuffers> offsetList = new List<CodedLightBuffers>();

        offsetList.Add(GetOffsetsParameters(ViewModel.Offset60Percent, (byte)PwmDutyCyclePercentage.DutyCycle60Percent));
        offsetList.Add(GetOffsetsParameters(ViewModel.Offset70Percent, (byte)PwmDutyCyclePercentage.DutyCycle70Percent));
        offsetList.Add(GetOffsetsParameters(ViewModel.Offset80Percent, (byte)PwmDutyCyclePercentage.DutyCycle80Percent));
        offsetList.Add(GetOffsetsParameters(ViewModel.Offset90Percent, (byte)PwmDutyCyclePercentage.DutyCycle90Percent));
        offsetList.Add(GetOffsetsParameters(ViewModel.Offset100Percent, (byte)PwmDutyCyclePercentage.DutyCycle100Percent));

        return offsetList;
    }

    /// <summary>
    /// Converts one offset container into a CodedLightBuffers tagged with percent. Entries 0 to 4
    /// fill the first to fifth buffers, each as five shorts in the order MinusOne, MinusH, Zero,
    /// PlusH, PlusOne, the same order as the columns of GetOffsetData. For example, entry 2 with
    /// MinusOne -3 and PlusOne 4 gives a ThirdBuffer that starts with -3 and ends with 4. The
    /// container needs at least five entries or the indexing fails, and entries after the fifth are
    /// not packed.
    /// </summary>
    private CodedLightBuffers GetOffsetsParameters(FeatureGenerics.ViewModel.ContainerParameter<Offset> offsetParameter, byte percent)
    {
        CodedLightBuffers offsetValue = new CodedLightBuffers(percent);

        // Buffer n always holds entry n minus one of the container. The element order inside each
        // buffer must not be changed independently of the other four buffers.
        offsetValue.FirstBuffer = new short[5]
        {
            offsetParameter.Parameters[0].MinusOne.Value,
            offsetParameter.Parameters[0].MinusH.Value,
            offsetParameter.Parameters[0].Zero.Value,
            offsetParameter.Parameters[0].PlusH.Value,
            offsetParameter.Parameters[0].PlusOne.Value,
        };

        offsetValue.SecondBuffer = new short[5]
        {
            offsetParameter.Parameters[1].MinusOne.Value,
            offsetParameter.Parameters[1].MinusH.Value,
            offsetParameter.Parameters[1].Zero.Value,
            offsetParameter.Parameters[1].PlusH.Value,
            offsetParameter.Parameters[1].PlusOne.Value,
        };

        offsetValue.ThirdBuffer = new short[5]
        {
            offsetParameter.Parameters[2].MinusOne.Value,
            offsetParameter.Parameters[2].MinusH.Value,
            offsetParameter.Parameters[2].Zero.Value,
            offsetParameter.Parameters[2].PlusH.Value,
            offsetParameter.Parameters[2].PlusOne.Value,
        };

        offsetValue.FourthBuffer = new short[5]
        {
            offsetParameter.Parameters[3].MinusOne.Value,
            offsetParameter.Parameters[3].MinusH.Value,
            offsetParameter.Parameters[3].Zero.Value,
            offsetParameter.Parameters[3].PlusH.Value,
            offsetParameter.Parameters[3].PlusOne.Value,
        };

        offsetValue.FifthBuffer = new short[5]
        {
            offsetParameter.Parameters[4].MinusOne.Value,
            offsetParameter.Parameters[4].MinusH.Value,
            offsetParameter.Parameters[4].Zero.Value,
            offsetParameter.Parameters[4].PlusH.Value,
            offsetParameter.Parameters[4].PlusOne.Value,
        };

        return offsetValue;
    }

    /// <summary>
    /// Empties offsetsClone and refills it with one Offset per row of itemData, in row order, then
    /// returns the same instance. Because it clears its argument, every caller passes a clone of a
    /// model container rather than the container itself. An empty table leaves an empty container.
    /// A missing column, or a cell not holding exactly a short, throws.
    /// </summary>
    private FeatureGenerics.ViewModel.ContainerParameter<Offset> ParseOffsetsResult(FeatureGenerics.ViewModel.ContainerParameter<Offset> offsetsClone, DataTable itemData)
    {
        offsetsClone.Parameters.Clear();

        foreach (DataRow row in itemData.Rows)
        {
            // The five parameters of a new Offset are set through their Value properties, so they
            // must already exist once the Offset is constructed.
            Offset offset = new Offset();

            offset.MinusOne.Value = (short)row[Utility.FeatureSet.CodedLightPwm.PwmOffsetsSmallHMinusOneValues];
            offset.MinusH.Value = (short)row[Utility.FeatureSet.CodedLightPwm.PwmOffsetsSmallHMinusHValues];
            offset.Zero.Value = (short)row[Utility.FeatureSet.CodedLightPwm.PwmOffsetsSmallHZeroValues];
            offset.PlusH.Value = (short)row[Utility.FeatureSet.CodedLightPwm.PwmOffsetsSmallHPlusHValues];
            offset.PlusOne.Value = (short)row[Utility.FeatureSet.CodedLightPwm.PwmOffsetsSmallHPlusOneValues];

            offsetsClone.Parameters.Add(offset);
        }

        return offsetsClone;
    }

    /// <summary>
    /// Writes duty-cycle values into viewModel by matching each row's percentage byte against the
    /// PwmDutyCyclePercentage steps. For example, a row (30, 1200) sets DutyCycle30Percent to 1200
    /// and touches nothing else. Rows with any other percentage are skipped, and steps with no row
    /// keep their current value. If a percentage appears twice, the later row wins.
    /// </summary>
    private void ParseDutyCycles(CodedLightPwmViewModelData viewModel, DataTable itemData)
    {
        foreach (DataRow row in itemData.Rows)
        {
            // The unboxing cast needs the cell to hold exactly a byte, and GetPwmDutyCycleData
            // types this column as byte to match.
            byte percentage = (byte)row["PwmDutyCyclePercentage"];

            switch (percentage)
            {
                case (byte)PwmDutyCyclePercentage.DutyCycle10Percent:
                    viewModel.DutyCycle10Percent.Value = (ushort)row[Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues];
                    break;
                case (byte)PwmDutyCyclePercentage.DutyCycle20Percent:
                    viewModel.DutyCycle20Percent.Value = (ushort)row[Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues];
                    break;
                case (byte)PwmDutyCyclePercentage.DutyCycle30Percent:
                    viewModel.DutyCycle30Percent.Value = (ushort)row[Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues];
                    break;
                case (byte)PwmDutyCyclePercentage.DutyCycle40Percent:
                    viewModel.DutyCycle40Percent.Value = (ushort)row[Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues];
                    break;
                case (byte)PwmDutyCyclePercentage.DutyCycle50Percent:
                    viewModel.DutyCycle50Percent.Value = (ushort)row[Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues];
                    break;
                case (byte)PwmDutyCyclePercentage.DutyCycle60Percent:
                    viewModel.DutyCycle60Percent.Value = (ushort)row[Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues];
                    break;
                case (byte)PwmDutyCyclePercentage.DutyCycle70Percent:
                    viewModel.DutyCycle70Percent.Value = (ushort)row[Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues];
                    break;
                case (byte)PwmDutyCyclePercentage.DutyCycle80Percent:
                    viewModel.DutyCycle80Percent.Value = (ushort)row[Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues];
                    break;
                case (byte)PwmDutyCyclePercentage.DutyCycle90Percent:
                    viewModel.DutyCycle90Percent.Value = (ushort)row[Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues];
                    break;
                case (byte)PwmDutyCyclePercentage.DutyCycle100Percent:
                    viewModel.DutyCycle100Percent.Value = (ushort)row[Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues];
                    break;
            }
        }
    }

    #endregion

    #region Feature Data Handler methods

    /// <summary>
    /// Queues script calls against ReadNode for sixteen items, each wrapped in
    /// ExecuteReadWriteFunction together with the item name it concerns. The duty cycles come
    /// first. The list includes the three CRC items, which neither SetFeatureData nor
    /// GetFeatureData handles.
    /// </summary>
    public override void ReadConfiguration()
    {
        // Script is inherited as a more general type, and this cast requires it to be a
        // CodedLightPwmScript.
        CodedLightPwmScript script = (CodedLightPwmScript)Script;

        ExecuteReadWriteFunction(() => script.QueueDutyCycleRead(ReadNode), Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues);
        ExecuteReadWriteFunction(() => script.ResetCalibratedLedCurrent(ReadNode), Utility.FeatureSet.CodedLightPwm.CalibratedLedCurrent);
        ExecuteReadWriteFunction(() => script.ResetReferenceVoltage(ReadNode), Utility.FeatureSet.CodedLightPwm.ReferenceVoltage);
        ExecuteReadWriteFunction(() => script.ResetConfigurationCrc(ReadNode), Utility.FeatureSet.CodedLightPwm.ConfigurationCrc);
        ExecuteReadWriteFunction(() => script.ResetOffsets10Percent(ReadNode), Utility.FeatureSet.CodedLightPwm.PwmOffsets10Percent);
        ExecuteReadWriteFunction(() => script.ResetOffsets20Percent(ReadNode), Utility.FeatureSet.CodedLightPwm.PwmOffsets20Percent);
        ExecuteReadWriteFunction(() => script.ResetOffsets30Percent(ReadNode), Utility.FeatureSet.CodedLightPwm.PwmOffsets30Percent);
        ExecuteReadWriteFunction(() => script.ResetOffsets40Percent(ReadNode), Utility.FeatureSet.CodedLightPwm.PwmOffsets40Percent);
        ExecuteReadWriteFunction(() => script.ResetOffsets50Percent(ReadNode), Utility.FeatureSet.CodedLightPwm.PwmOffsets50Percent);
        ExecuteReadWriteFunction(() => script.ResetOffsets60Percent(ReadNode), Utility.FeatureSet.CodedLightPwm.PwmOffsets60Percent);
        ExecuteReadWriteFunction(() => script.ResetOffsets70Percent(ReadNode), Utility.FeatureSet.CodedLightPwm.PwmOffsets70Percent);
        ExecuteReadWriteFunction(() => script.ResetOffsets80Percent(ReadNode), Utility.FeatureSet.CodedLightPwm.PwmOffsets80Percent);
        ExecuteReadWriteFunction(() => script.ResetOffsets90Percent(ReadNode), Utility.FeatureSet.CodedLightPwm.PwmOffsets90Percent);
        ExecuteReadWriteFunction(() => script.ResetOffsets100Percent(ReadNode), Utility.FeatureSet.CodedLightPwm.PwmOffsets100Percent);
        ExecuteReadWriteFunction(() => script.ResetOffset10To50Crc(ReadNode), Utility.FeatureSet.CodedLightPwm.Offset10To50Crc);
        ExecuteReadWriteFunction(() => script.ResetOffset60To100Crc(ReadNode), Utility.FeatureSet.CodedLightPwm.Offset60To100Crc);
    }

    /// <summary>
    /// Sends the current model through the script to WriteNode. The startup sequence goes first,
    /// then the duty cycles, reference voltage, LED current and both offset halves, and finally the
    /// three CRC items. The CRC requests are therefore queued after all the data that precedes
    /// them. Each payload is built inside its lambda, so it uses the ViewModel values present when
    /// that lambda runs.
    /// </summary>
    public override void WriteConfiguration()
    {
        CodedLightPwmScript script = (CodedLightPwmScript)Script;

        // This call is made directly rather than through ExecuteReadWriteFunction. It therefore
        // runs before any of the queued writes below and is not tied to an item name.
        script.RunStartupSequence();

        ExecuteReadWriteFunction(() => script.QueueDutyCycleWrite(GetBitmapDataToWrite(), WriteNode), Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues);
        ExecuteReadWriteFunction(() => script.QueueReferenceVoltageWrite(ViewModel.ReferenceVoltage.Value, WriteNode), Utility.FeatureSet.CodedLightPwm.ReferenceVoltage);
        ExecuteReadWriteFunction(() => script.QueueCalibratedLedCurrentWrite(ViewModel.CalibratedLedCurrent.Value, WriteNode), Utility.FeatureSet.CodedLightPwm.CalibratedLedCurrent);
        // Both offset halves are reported under the single PwmOffsetsValues item name, not under
        // the per-percentage names used when reading and saving.
        ExecuteReadWriteFunction(() => script.QueueOffsetWrite(GetOffsetsDataToWrite(), WriteNode), Utility.FeatureSet.CodedLightPwm.PwmOffsetsValues);
        ExecuteReadWriteFunction(() => script.QueueOffsetWriteDirect(GetSecondOffsetsDataToWrite(), WriteNode), Utility.FeatureSet.CodedLightPwm.PwmOffsetsValues);
        // The three CRC writes pass no values from this class, only the node.
        ExecuteReadWriteFunction(() => script.QueueConfigurationCrcWrite(WriteNode), Utility.FeatureSet.CodedLightPwm.ConfigurationCrc);
        ExecuteReadWriteFunction(() => script.QueueOffset10To50CrcWrite(WriteNode), Utility.FeatureSet.CodedLightPwm.Offset10To50Crc);
        ExecuteReadWriteFunction(() => script.QueueOffset60To100CrcWrite(WriteNode), Utility.FeatureSet.CodedLightPwm.Offset60To100Crc);
    }

    #endregion

    #region Auxiliar methods

    /// <summary>
    /// Method that updates or sets the model data of the feature
    /// </summary>
    public override void HandleFeatureDataReceived(string featureName)
    {
        // Fetches the table the script holds for featureName and routes it by name into
        // TemporalViewModel. Names not matched below, such as the CRC items, are fetched and then
        // ignored.
        DataTable table = Script.GetData(featureName);

        // Duty cycle
        if (featureName == Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues)
        {
            // The script's table is copied before being renamed, so the rename and the parsing
            // never alter the table the script returned.
            DataTable replaceTable = table.Copy();
            replaceTable.TableName = featureName;
            // Duty cycles are written straight into the temporary model, which keeps any step that
            // has no row in the table.
            ParseDutyCycles(TemporalViewModel, replaceTable);
            return;
        }
        // Calibrated led current
        else if (featureName == Utility.FeatureSet.CodedLightPwm.CalibratedLedCurrent)
        {
            // Scalar results use the same shape as saved files: a one-row table with a column
            // named after the item, read with a ushort unboxing cast.
            TemporalViewModel.CalibratedLedCurrent.Value = (ushort)table.Rows[(int)GeneralParams.Zero][Utility.FeatureSet.CodedLightPwm.CalibratedLedCurrent];
            return;
        }
        // Reference voltage
        else if (featureName == Utility.FeatureSet.CodedLightPwm.ReferenceVoltage)
        {
            TemporalViewModel.ReferenceVoltage.Value = (ushort)table.Rows[(int)GeneralParams.Zero][Utility.FeatureSet.CodedLightPwm.ReferenceVoltage];
            return;
        }
        // Offset10Percent
        else if (featureName == Utility.FeatureSet.CodedLightPwm.PwmOffsets10Percent)
        {
            DataTable replaceTable = table.Copy();
            replaceTable.TableName = featureName;
            // The offsets are parsed into a clone of ViewModel's container, not
            // TemporalViewModel's, so the clone takes the Clear in ParseOffsetsResult. The parsed
            // result is then copied into the temporary model's container.
            TemporalViewModel.Offset10Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset10Percent.Clone(), replaceTable));
            return;
        }
        // Offset20Percent
        else if (featureName == Utility.FeatureSet.CodedLightPwm.PwmOffsets20Percent)
        {
            DataTable replaceTable = table.Copy();
            replaceTable.TableName = featureName;
            // Same handling as the 10 percent branch, applied to the 20 percent container. The
            // remaining branches repeat it for each step up to 100 percent.
            TemporalViewModel.Offset20Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset20Percent.Clone(), replaceTable));
            return;
        }
        // Offset30Percent
        else if (featureName == Utility.FeatureSet.CodedLightPwm.PwmOffsets30Percent)
        {
            DataTable replaceTable = table.Copy();
            replaceTable.TableName = featureName;
            TemporalViewModel.Offset30Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset30Percent.Clone(), replaceTable));
            return;
        }
        // Offset40Percent
        else if (featureName == Utility.FeatureSet.CodedLightPwm.PwmOffsets40Percent)
        {
            DataTable replaceTable = table.Copy();
            replaceTable.TableName = featureName;
            TemporalViewModel.Offset40Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset40Percent.Clone(), replaceTable));
            return;
        }
        // Offset50Percent
        else if (featureName == Utility.FeatureSet.CodedLightPwm.PwmOffsets50Percent)
        {
            DataTable replaceTable = table.Copy();
            replaceTable.TableName = featureName;
            TemporalViewModel.Offset50Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset50Percent.Clone(), replaceTable));
            return;
        }
        // Offset60Percent
        else if (featureName == Utility.FeatureSet.CodedLightPwm.PwmOffsets60Percent)
        {
            DataTable replaceTable = table.Copy();
            replaceTable.TableName = featureName;
            TemporalViewModel.Offset60Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset60Percent.Clone(), replaceTable));
            return;
        }
        // Offset70Percent
        else if (featureName == Utility.FeatureSet.CodedLightPwm.PwmOffsets70Percent)
        {
            DataTable replaceTable = table.Copy();
            replaceTable.TableName = featureName;
            TemporalViewModel.Offset70Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset70Percent.Clone(), replaceTable));
            return;
        }
        // Offset80Percent
        else if (featureName == Utility.FeatureSet.CodedLightPwm.PwmOffsets80Percent)
        {
            DataTable replaceTable = table.Copy();
            replaceTable.TableName = featureName;
            TemporalViewModel.Offset80Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset80Percent.Clone(), replaceTable));
            return;
        }
        // Offset90Percent
        else if (featureName == Utility.FeatureSet.CodedLightPwm.PwmOffsets90Percent)
        {
            DataTable replaceTable = table.Copy();
            replaceTable.TableName = featureName;
            TemporalViewModel.Offset90Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset90Percent.Clone(), replaceTable));
            return;
        }
        // Offset100Percent
        else if (featureName == Utility.FeatureSet.CodedLightPwm.PwmOffsets100Percent)
        {
            DataTable replaceTable = table.Copy();
            replaceTable.TableName = featureName;
            TemporalViewModel.Offset100Percent.Copy(ParseOffsetsResult((FeatureGenerics.ViewModel.ContainerParameter<Offset>)ViewModel.Offset100Percent.Clone(), replaceTable));
            return;
        }
    }

    /// <summary>
    /// Returns true only if data contains an item for every name SetFeatureData indexes: the duty
    /// cycles, both scalars and all ten offset tables. The CRC items are not required. Extra items
    /// are allowed and are ignored by SetFeatureData.
    /// </summary>
    private static bool CheckFeatureData(FeatureGenerics.DataHandler.FeatureData data)
    {
        ICollection<string> list = new string[] {Utility.FeatureSet.CodedLightPwm.CalibratedLedCurrent,
                                                Utility.FeatureSet.CodedLightPwm.PwmOffsets10Percent,
                                                Utility.FeatureSet.CodedLightPwm.PwmOffsets20Percent,
                                                Utility.FeatureSet.CodedLightPwm.PwmOffsets30Percent,
                                                Utility.FeatureSet.CodedLightPwm.PwmOffsets40Percent,
                                                Utility.FeatureSet.CodedLightPwm.PwmOffsets50Percent,
                                                Utility.FeatureSet.CodedLightPwm.PwmOffsets60Percent,
                                                Utility.FeatureSet.CodedLightPwm.PwmOffsets70Percent,
                                                Utility.FeatureSet.CodedLightPwm.PwmOffsets80Percent,
                                                Utility.FeatureSet.CodedLightPwm.PwmOffsets90Percent,
                                                Utility.FeatureSet.CodedLightPwm.PwmOffsets100Percent,
                                                Utility.FeatureSet.CodedLightPwm.ReferenceVoltage,
                                                Utility.FeatureSet.CodedLightPwm.PwmDutyCycleValues};

        // All stops at the first missing name and returns false. It returns true only when every
        // name in the list is present as a key.
        return list.All(data.ItemData.ContainsKey);
    }
    #endregion
}
