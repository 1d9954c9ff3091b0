/*
 * Carries one feature's settings (ten single-byte values, a 16-bit GearGroups value and sixteen
 * scene bytes) between the view model, a file format of named one-row DataTables, and the feature
 * script. SetFeatureData checks that all 27 named items are present and copies them into a
 * validated clone of the current model. GetFeatureData builds the same named tables from the live
 * model, so the two round-trip. WriteConfiguration packs the values into a fixed 28-byte array for
 * the script. ReadConfiguration starts a read whose results HandleFeatureDataReceived copies into
 * TempModel when the Values name is reported. Model, TempModel, Script and FeatureId come from the
 * base class; this handler never assigns Model directly.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using FeatureDali102;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using CommLayerInterface;


/// <summary>
/// File loading and saving go through the IFileDataHandler members, and script reads and writes go
/// through the base-class overrides below. Both paths use the same item names from
/// Utility.FeatureSet.Dali102.
/// </summary>
internal class Dali102DataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    /// <summary>
    /// Passes the Dali102 feature set to the base class along with the view model; nothing else is
    /// set up here.
    /// </summary>
    public Dali102DataHandler(FeatureViewModel viewModel) : base(viewModel, Utility.FeatureSet.Dali102)
    { }

    /// <summary>
    /// Re-casts Model on every access, so it always reflects whatever Model currently is; if Model
    /// is not a Dali102ViewModelData, every use throws InvalidCastException.
    /// </summary>
    private Dali102ViewModelData ViewModelData => (Dali102ViewModelData)Model;
    /// <summary>
    /// Same cast over TempModel; HandleFeatureDataReceived is the only method here that writes
    /// through it.
    /// </summary>
    private Dali102ViewModelData ViewModelDataTemp => (Dali102ViewModelData)TempModel;

    #region IFileDataHandler

    /// <summary>
    /// Reads the same IsValid flag that GetFeatureData checks, so a false result here means
    /// GetFeatureData would return a FeatureData with no items.
    /// </summary>
    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    /// <summary>
    /// Returns a new, validated model built from file data, or null when a required item is
    /// missing; the live model is never changed here, so the caller decides whether to adopt the
    /// result.
    /// </summary>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // The key check runs before any cell is read, so a missing item produces the error message
        // and a null result instead of a KeyNotFoundException from the ItemData lookups below.
        if (!IsValidDataReceived(data))
        {
            InvokeErrorMessage(
                string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId),
                null);
            // Null signals failure to the caller; the error message has already been raised, so
            // callers only need to test for null.
            return null;
        }

        // Cloning first means that when allowLoadingConfiguration is false the returned model is
        // an unchanged copy of the current one, and when it is true only the listed fields are
        // overwritten.
        Dali102ViewModelData tempModel = (Dali102ViewModelData)ViewModelData.Clone();

        //   values
        if (allowLoadingConfiguration)
        {
            // Events stay suspended while the 27 fields are filled one by one. ResumeEvents after
            // the last scene must stay paired with this call, or the clone keeps its events
            // switched off.
            tempModel.SuspendEvents();
            FeatureItemData item;

            item = data.ItemData[Utility.FeatureSet.Dali102.PowerOnLevel];
            // Each item is read from row 0, column of the same name, which is the shape
            // GetFeatureData writes. The (byte) cast is an unboxing conversion, so the cell must
            // hold a boxed Byte exactly; an Int32 cell holding 100 would throw
            // InvalidCastException rather than convert. A table with no rows throws at Rows[0].
            tempModel.PowerOnLevel.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.PowerOnLevel];
            item = data.ItemData[Utility.FeatureSet.Dali102.SystemFailureLevel];
            tempModel.SystemFailureLevel.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.SystemFailureLevel];
            item = data.ItemData[Utility.FeatureSet.Dali102.MinLevel];
            tempModel.MinLevel.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.MinLevel];
            item = data.ItemData[Utility.FeatureSet.Dali102.MaxLevel];
            tempModel.MaxLevel.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.MaxLevel];
            item = data.ItemData[Utility.FeatureSet.Dali102.FadeRate];
            tempModel.FadeRate.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.FadeRate];
            item = data.ItemData[Utility.FeatureSet.Dali102.FadeTime];
            tempModel.FadeTime.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.FadeTime];
            item = data.ItemData[Utility.FeatureSet.Dali102.ExtendedFadeTimeBase];
            tempModel.ExtendedFadeTimeBase.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.ExtendedFadeTimeBase];
            item = data.ItemData[Utility.FeatureSet.Dali102.ExtendedFadeTimeMultiplier];
            tempModel.ExtendedFadeTimeMultiplier.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.ExtendedFadeTimeMultiplier];
            item = data.ItemData[Utility.FeatureSet.Dali102.ShortAddress];
            tempModel.ShortAddress.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.ShortAddress];
            item = data.ItemData[Utility.FeatureSet.Dali102.OperatingMode];
            tempModel.OperatingMode.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.OperatingMode];
            item = data.ItemData[Utility.FeatureSet.Dali102.GearGroups];
            // GearGroups is the only 16-bit item; its cell must hold a boxed UInt16, which matches
            // the typeof(UInt16) column GetFeatureData creates for it.
            tempModel.GearGroups.Value = (UInt16)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.GearGroups];
            item = data.ItemData[Utility.FeatureSet.Dali102.Scene0];
            // The sixteen scene values follow the same one-row, one-column pattern, read in order
            // Scene0 through Scene15.
            tempModel.Scene0.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.Scene0];
            item = data.ItemData[Utility.FeatureSet.Dali102.Scene1];
            tempModel.Scene1.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.Scene1];
            item = data.ItemData[Utility.FeatureSet.Dali102.Scene2];
            tempModel.Scene2.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.Scene2];
            item = data.ItemData[Utility.FeatureSet.Dali102.Scene3];
            tempModel.Scene3.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.Scene3];
            item = data.ItemData[Utility.FeatureSet.Dali102.Scene4];
            tempModel.Scene4.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.Scene4];
            item = data.ItemData[Utility.FeatureSet.Dali102.Scene5];
            tempModel.Scene5.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.Scene5];
            item = data.ItemData[Utility.FeatureSet.Dali102.Scene6];
            tempModel.Scene6.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.Scene6];
            item = data.ItemData[Utility.FeatureSet.Dali102.Scene7];
            tempModel.Scene7.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.Scene7];
            item = data.ItemData[Utility.FeatureSet.Dali102.Scene8];
            tempModel.Scene8.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.Scene8];
            item = data.ItemData[Utility.FeatureSet.Dali102.Scene9];
            tempModel.Scene9.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.Scene9];
            item = data.ItemData[Utility.FeatureSet.Dali102.Scene10];
            tempModel.Scene10.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.Scene10];
            item = data.ItemData[Utility.FeatureSet.Dali102.Scene11];
            tempModel.Scene11.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.Scene11];
            item = data.ItemData[Utility.FeatureSet.Dali102.Scene12];
            tempModel.Scene12.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.Scene12];
            item = data.ItemData[Utility.FeatureSet.Dali102.Scene13];
            tempModel.Scene13.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.Scene13];
            item = data.ItemData[Utility.FeatureSet.Dali102.Scene14];
            tempModel.Scene14.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.Scene14];
            item = data.ItemData[Utility.FeatureSet.Dali102.Scene15];
            tempModel.Scene15.Value = (byte)item.FeatureData.Rows[0][Utility.FeatureSet.Dali102.Scene15];
            // Raised events resume only after every field holds its loaded value, so listeners see
            // the finished set rather than each partial step.
            tempModel.ResumeEvents();
        }


        // Validation runs whether or not configuration was loaded, so the returned clone always
        // carries an up-to-date validity state for IsDataValidForSaving and GetFeatureData to read
        // later.
        tempModel.Validate();
        return tempModel;
    }


    /// <summary>
    /// Builds the file representation of the live model: one FeatureData holding 27 named
    /// single-row tables when allowSaving is true, or only the identifying header otherwise.
    /// </summary>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        // The container is created before the validity check so that even the failure path returns
        // the feature ID, extension and version.
        FeatureData data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
        // Checks the live model's flag, which SetFeatureData sets through Validate on the models
        // it returns.
        if (!ViewModelData.IsValid)
        {
            InvokeErrorMessage(
                string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId),
                null);
            // On invalid data the caller still gets a non-null FeatureData, but with an empty
            // ItemData; the error message is the only failure signal.
            return data;
        }

        //  Data
        if (allowSaving)
        {
            //   values

            DataTable PowerOnLevelDataTable = new DataTable(Utility.FeatureSet.Dali102.PowerOnLevel);
            // Each item becomes a DataTable and a column that both carry the item's name, plus
            // exactly one row. SetFeatureData reads this back with Rows[0][name] and an unboxing
            // cast, so the column type here must match that cast.
            PowerOnLevelDataTable.Columns.Add(Utility.FeatureSet.Dali102.PowerOnLevel, typeof(Byte));
            // Rows.Add takes its arguments as an object array, so the value is boxed as a Byte and
            // stored in the single Byte-typed column.
            PowerOnLevelDataTable.Rows.Add(ViewModelData.PowerOnLevel.Value);
            FeatureItemData item1 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.PowerOnLevel, FeatureData = PowerOnLevelDataTable };
            // The ItemData key is the item name. The 27 keys added in this block are exactly the
            // names IsValidDataReceived requires, so saved data passes that check when loaded
            // again.
            data.ItemData.Add(item1.ItemName, item1);

            DataTable SystemFailureLevelDataTable = new DataTable(Utility.FeatureSet.Dali102.SystemFailureLevel);
            SystemFailureLevelDataTable.Columns.Add(Utility.FeatureSet.Dali102.SystemFailureLevel, typeof(Byte));
            SystemFailureLevelDataTable.Rows.Add(ViewModelData.SystemFailureLevel.Value);
            FeatureItemData item2 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.SystemFailureLevel, FeatureData = SystemFailureLevelDataTable };
            data.ItemData.Add(item2.ItemName, item2);


            DataTable MinLevelDataTable = new DataTable(Utility.FeatureSet.Dali102.MinLevel);
            MinLevelDataTable.Columns.Add(Utility.FeatureSet.Dali102.MinLevel, typeof(Byte));
            MinLevelDataTable.Rows.Add(ViewModelData.MinLevel.Value);
            FeatureItemData item3 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.MinLevel, FeatureData = MinLevelDataTable };
            data.ItemData.Add(item3.ItemName, item3);

            DataTable MaxLevelDataTable = new DataTable(Utility.FeatureSet.Dali102.MaxLevel);
            MaxLevelDataTable.Columns.Add(Utility.FeatureSet.Dali102.MaxLevel, typeof(Byte));
            MaxLevelDataTable.Rows.Add(ViewModelData.MaxLevel.Value);
            FeatureItemData item4 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.MaxLevel, FeatureData = MaxLevelDataTable };
            data.ItemData.Add(item4.ItemName, item4);

            DataTable FadeRateDataTable = new DataTable(Utility.FeatureSet.Dali102.FadeRate);
            FadeRateDataTable.Columns.Add(Utility.FeatureSet.Dali102.FadeRate, typeof(Byte));
            FadeRateDataTable.Rows.Add(ViewModelData.FadeRate.Value);
            FeatureItemData item5 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.FadeRate, FeatureData = FadeRateDataTable };
            data.ItemData.Add(item5.ItemName, item5);

            DataTable FadeTimeDataTable = new DataTable(Utility.FeatureSet.Dali102.FadeTime);
            FadeTimeDataTable.Columns.Add(Utility.FeatureSet.Dali102.FadeTime, typeof(Byte));
            FadeTimeDataTable.Rows.Add(ViewModelData.FadeTime.Value);
            FeatureItemData item6 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.FadeTime, FeatureData = FadeTimeDataTable };
            data.ItemData.Add(item6.ItemName, item6);

            DataTable ExtendedFadeTimeBaseDataTable = new DataTable(Utility.FeatureSet.Dali102.ExtendedFadeTimeBase);
            ExtendedFadeTimeBaseDataTable.Columns.Add(Utility.FeatureSet.Dali102.ExtendedFadeTimeBase, typeof(Byte));
            ExtendedFadeTimeBaseDataTable.Rows.Add(ViewModelData.ExtendedFadeTimeBase.Value);
            FeatureItemData item7 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.ExtendedFadeTimeBase, FeatureData = ExtendedFadeTimeBaseDataTable };
            data.ItemData.Add(item7.ItemName, item7);

            DataTable ExtendedFadeTimeMultiplierDataTable = new DataTable(Utility.FeatureSet.Dali102.ExtendedFadeTimeMultiplier);
            ExtendedFadeTimeMultiplierDataTable.Columns.Add(Utility.FeatureSet.Dali102.ExtendedFadeTimeMultiplier, typeof(Byte));
            ExtendedFadeTimeMultiplierDataTable.Rows.Add(ViewModelData.ExtendedFadeTimeMultiplier.Value);
            FeatureItemData item8 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.ExtendedFadeTimeMultiplier, FeatureData = ExtendedFadeTimeMultiplierDataTable };
            data.ItemData.Add(item8.ItemName, item8);

            DataTable ShortAddressDataTable = new DataTable(Utility.FeatureSet.Dali102.ShortAddress);
            ShortAddressDataTable.Columns.Add(Utility.FeatureSet.Dali102.ShortAddress, typeof(Byte));
            ShortAddressDataTable.Rows.Add(ViewModelData.ShortAddress.Value);
            FeatureItemData item9 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.ShortAddress, FeatureData = ShortAddressDataTable };
            data.ItemData.Add(item9.ItemName, item9);

            DataTable OperatingModeDataTable = new DataTable(Utility.FeatureSet.Dali102.OperatingMode);
            OperatingModeDataTable.Columns.Add(Utility.FeatureSet.Dali102.OperatingMode, typeof(Byte));
            OperatingModeDataTable.Rows.Add(ViewModelData.OperatingMode.Value);
            FeatureItemData item10 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.OperatingMode, FeatureData = OperatingModeDataTable };
            data.ItemData.Add(item10.ItemName, item10);

            DataTable GearGroupsDataTable = new DataTable(Utility.FeatureSet.Dali102.GearGroups);
            // UInt16 column to match the (UInt16) unboxing cast on load; changing either side
            // alone makes reloading throw.
            GearGroupsDataTable.Columns.Add(Utility.FeatureSet.Dali102.GearGroups, typeof(UInt16));
            GearGroupsDataTable.Rows.Add(ViewModelData.GearGroups.Value);
            FeatureItemData item11 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.GearGroups, FeatureData = GearGroupsDataTable };
            data.ItemData.Add(item11.ItemName, item11);

            // The scene tables repeat the byte pattern for Scene0 through Scene15, numbered item12
            // to item27.
            DataTable Scene0DataTable = new DataTable(Utility.FeatureSet.Dali102.Scene0);
            Scene0DataTable.Columns.Add(Utility.FeatureSet.Dali102.Scene0, typeof(Byte));
            Scene0DataTable.Rows.Add(ViewModelData.Scene0.Value);
            FeatureItemData item12 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.Scene0, FeatureData = Scene0DataTable };
            data.ItemData.Add(item12.ItemName, item12);

            DataTable Scene1DataTable = new DataTable(Utility.FeatureSet.Dali102.Scene1);
            Scene1DataTable.Columns.Add(Utility.FeatureSet.Dali102.Scene1, typeof(Byte));
            Scene1DataTable.Rows.Add(ViewModelData.Scene1.Value);
            FeatureItemData item13 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.Scene1, FeatureData = Scene1DataTable };
            data.ItemData.Add(item13.ItemName, item13);

            DataTable Scene2DataTable = new DataTable(Utility.FeatureSet.Dali102.Scene2);
            Scene2DataTable.Columns.Add(Utility.FeatureSet.Dali102.Scene2, typeof(Byte));
            Scene2DataTable.Rows.Add(ViewModelData.Scene2.Value);
            FeatureItemData item14 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.Scene2, FeatureData = Scene2DataTable };
            data.ItemData.Add(item14.ItemName, item14);

            DataTable Scene3DataTable = new DataTable(Utility.FeatureSet.Dali102.Scene3);
            Scene3DataTable.Columns.Add(Utility.FeatureSet.Dali102.Scene3, typeof(Byte));
            Scene3DataTable.Rows.Add(ViewModelData.Scene3.Value);
            FeatureItemData item15 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.Scene3, FeatureData = Scene3DataTable };
            data.ItemData.Add(item15.ItemName, item15);

            DataTable Scene4DataTable = new DataTable(Utility.FeatureSet.Dali102.Scene4);
            Scene4DataTable.Columns.Add(Utility.FeatureSet.Dali102.Scene4, typeof(Byte));
            Scene4DataTable.Rows.Add(ViewModelData.Scene4.Value);
            FeatureItemData item16 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.Scene4, FeatureData = Scene4DataTable };
            data.ItemData.Add(item16.ItemName, item16);

            DataTable Scene5DataTable = new DataTable(Utility.FeatureSet.Dali102.Scene5);
            Scene5DataTable.Columns.Add(Utility.FeatureSet.Dali102.Scene5, typeof(Byte));
            Scene5DataTable.Rows.Add(ViewModelData.Scene5.Value);
            FeatureItemData item17 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.Scene5, FeatureData = Scene5DataTable };
            data.ItemData.Add(item17.ItemName, item17);


            DataTable Scene6DataTable = new DataTable(Utility.FeatureSet.Dali102.Scene6);
            Scene6DataTable.Columns.Add(Utility.FeatureSet.Dali102.Scene6, typeof(Byte));
            Scene6DataTable.Rows.Add(ViewModelData.Scene6.Value);
            FeatureItemData item18 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.Scene6, FeatureData = Scene6DataTable };
            data.ItemData.Add(item18.ItemName, item18);

            DataTable Scene7DataTable = new DataTable(Utility.FeatureSet.Dali102.Scene7);
            Scene7DataTable.Columns.Add(Utility.FeatureSet.Dali102.Scene7, typeof(Byte));
            Scene7DataTable.Rows.Add(ViewModelData.Scene7.Value);
            FeatureItemData item19 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.Scene7, FeatureData = Scene7DataTable };
            data.ItemData.Add(item19.ItemName, item19);

            DataTable Scene8DataTable = new DataTable(Utility.FeatureSet.Dali102.Scene8);
            Scene8DataTable.Columns.Add(Utility.FeatureSet.Dali102.Scene8, typeof(Byte));
            Scene8DataTable.Rows.Add(ViewModelData.Scene8.Value);
            FeatureItemData item20 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.Scene8, FeatureData = Scene8DataTable };
            data.ItemData.Add(item20.ItemName, item20);

            DataTable Scene9DataTable = new DataTable(Utility.FeatureSet.Dali102.Scene9);
            Scene9DataTable.Columns.Add(Utility.FeatureSet.Dali102.Scene9, typeof(Byte));
            Scene9DataTable.Rows.Add(ViewModelData.Scene9.Value);
            FeatureItemData item21 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.Scene9, FeatureData = Scene9DataTable };
            data.ItemData.Add(item21.ItemName, item21);
            
            DataTable Scene10DataTable = new DataTable(Utility.FeatureSet.Dali102.Scene10);
            Scene10DataTable.Columns.Add(Utility.FeatureSet.Dali102.Scene10, typeof(Byte));
            Scene10DataTable.Rows.Add(ViewModelData.Scene10.Value);
            FeatureItemData item22 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.Scene10, FeatureData = Scene10DataTable };
            data.ItemData.Add(item22.ItemName, item22);

            DataTable Scene11DataTable = new DataTable(Utility.FeatureSet.Dali102.Scene11);
            Scene11DataTable.Columns.Add(Utility.FeatureSet.Dali102.Scene11, typeof(Byte));
            Scene11DataTable.Rows.Add(ViewModelData.Scene11.Value);
            FeatureItemData item23 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.Scene11, FeatureData = Scene11DataTable };
            data.ItemData.Add(item23.ItemName, item23);

            DataTable Scene12DataTable = new DataTable(Utility.FeatureSet.Dali102.Scene12);
            Scene12DataTable.Columns.Add(Utility.FeatureSet.Dali102.Scene12, typeof(Byte));
            Scene12DataTable.Rows.Add(ViewModelData.Scene12.Value);
            FeatureItemData item24 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.Scene12, FeatureData = Scene12DataTable };
            data.ItemData.Add(item24.ItemName, item24);

            DataTable Scene13DataTable = new DataTable(Utility.FeatureSet.Dali102.Scene13);
            Scene13DataTable.Columns.Add(Utility.FeatureSet.Dali102.Scene13, typeof(Byte));
            Scene13DataTable.Rows.Add(ViewModelData.Scene13.Value);
            FeatureItemData item25 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.Scene13, FeatureData = Scene13DataTable };
            data.ItemData.Add(item25.ItemName, item25);

            DataTable Scene14DataTable = new DataTable(Utility.FeatureSet.Dali102.Scene14);
            Scene14DataTable.Columns.Add(Utility.FeatureSet.Dali102.Scene14, typeof(Byte));
            Scene14DataTable.Rows.Add(ViewModelData.Scene14.Value);
            FeatureItemData item26 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.Scene14, FeatureData = Scene14DataTable };
            data.ItemData.Add(item26.ItemName, item26);

            DataTable Scene15DataTable = new DataTable(Utility.FeatureSet.Dali102.Scene15);
            Scene15DataTable.Columns.Add(Utility.FeatureSet.Dali102.Scene15, typeof(Byte));
            Scene15DataTable.Rows.Add(ViewModelData.Scene15.Value);
            FeatureItemData item27 = new FeatureItemData { ItemName = Utility.FeatureSet.Dali102.Scene15, FeatureData = Scene15DataTable };
            data.ItemData.Add(item27.ItemName, item27);

        }

        // When allowSaving is false this is the header-only container created at the top.
        return data;
    }

    #endregion

    /// <summary>
    /// Starts a read of the feature's values through the script; the values arrive later under the
    /// Values name, which HandleFeatureDataReceived checks for.
    /// </summary>
    public override void ReadConfiguration()
    {
        // The base Script is cast to the Dali102-specific script to reach ClearFeatureData; a
        // script of another type throws InvalidCastException before anything runs.
        var daliScript = (Dali102FeatureScript)Script;
        ExecuteReadWriteFunction(() =>
        {
            // ClearFeatureData is called on ReadNode inside the base wrapper, which is also given
            // the Values name as the feature name for this operation.
            daliScript.ClearFeatureData(ReadNode);
        }, Utility.FeatureSet.Dali102.Values);
    }

    /// <summary>
    /// Sends the live model's values to the script as one fixed 28-byte block addressed to
    /// WriteNode.
    /// </summary>
    public override void WriteConfiguration()
    {
        var daliScript = (Dali102FeatureScript)Script;

        // GetBytes returns GearGroups in the machine's byte order, two bytes for a UInt16.
        Byte[] temp = System.BitConverter.GetBytes(ViewModelData.GearGroups.Value);

        // Reversing on little-endian machines puts the high byte first. For example, 0x0102 gives
        // {0x02, 0x01} from GetBytes and {0x01, 0x02} after the reverse, so data[10] is 0x01 and
        // data[11] is 0x02. On a big-endian machine the bytes are already in that order.
        if (System.BitConverter.IsLittleEndian)
        {
            Array.Reverse(temp);
        }

        // Layout: bytes 0 to 9 hold the ten single-byte settings in the order below, bytes 10 and
        // 11 hold GearGroups high byte first, and bytes 12 to 27 hold Scene0 through Scene15. The
        // script receives positions only, so reordering these assignments changes what each byte
        // means.
        var data = new byte[28];

        data[0] = ViewModelData.PowerOnLevel.Value;
        data[1] = ViewModelData.SystemFailureLevel.Value;
        data[2] = ViewModelData.MinLevel.Value;
        data[3] = ViewModelData.MaxLevel.Value;
        data[4] = ViewModelData.FadeRate.Value;
        data[5] = ViewModelData.FadeTime.Value;
        data[6] = ViewModelData.ExtendedFadeTimeBase.Value;
        data[7] = ViewModelData.ExtendedFadeTimeMultiplier.Value;
        data[8] = ViewModelData.ShortAddress.Value;
        data[9] = ViewModelData.OperatingMode.Value;
        // temp[0] is the high byte after the reverse above, so GearGroups goes out big-endian
        // whatever the host's byte order.
        data[10] = temp[0];
        data[11] = temp[1];
        // Scene n is stored at index 12 + n; Scene15 lands at 27, the last index of the 28-byte
        // array.
        data[12] = ViewModelData.Scene0.Value;
        data[13] = ViewModelData.Scene1.Value;
        data[14] = ViewModelData.Scene2.Value;
        data[15] = ViewModelData.Scene3.Value;
        data[16] = ViewModelData.Scene4.Value;
        data[17] = ViewModelData.Scene5.Value;
        data[18] = ViewModelData.Scene6.Value;
        data[19] = ViewModelData.Scene7.Value;
        data[20] = ViewModelData.Scene8.Value;
        data[21] = ViewModelData.Scene9.Value;
        data[22] = ViewModelData.Scene10.Value;
        data[23] = ViewModelData.Scene11.Value;
        data[24] = ViewModelData.Scene12.Value;
        data[25] = ViewModelData.Scene13.Value;
        data[26] = ViewModelData.Scene14.Value;
        data[27] = ViewModelData.Scene15.Value;

        // The array is fully filled before the wrapper runs, so the lambda sends the values as
        // they were when WriteConfiguration was called, even if the model changes afterwards.
        ExecuteReadWriteFunction(() =>
        {
            daliScript.SetValues(data, WriteNode);
        }, Utility.FeatureSet.Dali102.Values);
    }

    /// <summary>
    /// Copies the script's latest values into TempModel, not Model, when the Values feature reports
    /// data; any other feature name is ignored.
    /// </summary>
    public override void HandleFeatureDataReceived(string featureName)
    {
        // Only this name is handled; it is the same name ReadConfiguration and WriteConfiguration
        // pass to the base wrapper.
        if (featureName == Utility.FeatureSet.Dali102.Values)
        {
            // Each item is fetched from the script by name and read from row 0. Field<byte> needs
            // the cell to hold a Byte, and a null or DBNull cell throws for this non-nullable
            // type.
            DataTable dataTable = Script.GetData(Utility.FeatureSet.Dali102.PowerOnLevel);
            ViewModelDataTemp.PowerOnLevel.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.PowerOnLevel);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.SystemFailureLevel);
            ViewModelDataTemp.SystemFailureLevel.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.SystemFailureLevel);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.MinLevel);
            ViewModelDataTemp.MinLevel.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.MinLevel);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.MaxLevel);
            ViewModelDataTemp.MaxLevel.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.MaxLevel);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.FadeRate);
            ViewModelDataTemp.FadeRate.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.FadeRate);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.FadeTime);
            ViewModelDataTemp.FadeTime.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.FadeTime);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.ExtendedFadeTimeBase);
            ViewModelDataTemp.ExtendedFadeTimeBase.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.ExtendedFadeTimeBase);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.ExtendedFadeTimeMultiplier);
            ViewModelDataTemp.ExtendedFadeTimeMultiplier.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.ExtendedFadeTimeMultiplier);

            // OperatingMode is read before ShortAddress here, the reverse of the write layout.
            // Each value is looked up by name and assigned to its own property, so the read order
            // has no effect.
            dataTable = Script.GetData(Utility.FeatureSet.Dali102.OperatingMode);
            ViewModelDataTemp.OperatingMode.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.OperatingMode);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.ShortAddress);
            ViewModelDataTemp.ShortAddress.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.ShortAddress);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.GearGroups);
            // GearGroups is read as UInt16, matching its 16-bit type everywhere else in this
            // handler.
            ViewModelDataTemp.GearGroups.Value = dataTable.Rows[0].Field<UInt16>(Utility.FeatureSet.Dali102.GearGroups);

            // Scene0 through Scene15 follow the same pattern; TempModel ends up holding all 27
            // values once the block completes.
            dataTable = Script.GetData(Utility.FeatureSet.Dali102.Scene0);
            ViewModelDataTemp.Scene0.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.Scene0);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.Scene1);
            ViewModelDataTemp.Scene1.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.Scene1);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.Scene2);
            ViewModelDataTemp.Scene2.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.Scene2);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.Scene3);
            ViewModelDataTemp.Scene3.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.Scene3);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.Scene4);
            ViewModelDataTemp.Scene4.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.Scene4);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.Scene5);
            ViewModelDataTemp.Scene5.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.Scene5);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.Scene6);
            ViewModelDataTemp.Scene6.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.Scene6);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.Scene7);
            ViewModelDataTemp.Scene7.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.Scene7);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.Scene8);
            ViewModelDataTemp.Scene8.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.Scene8);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.Scene9);
            ViewModelDataTemp.Scene9.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.Scene9);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.Scene10);
            ViewModelDataTemp.Scene10.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.Scene10);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.Scene11);
            ViewModelDataTemp.Scene11.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.Scene11);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.Scene12);
            ViewModelDataTemp.Scene12.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.Scene12);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.Scene13);
            ViewModelDataTemp.Scene13.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.Scene13);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.Scene14);
            ViewModelDataTemp.Scene14.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.Scene14);

            dataTable = Script.GetData(Utility.FeatureSet.Dali102.Scene15);
            ViewModelDataTemp.Scene15.Value = dataTable.Rows[0].Field<byte>(Utility.FeatureSet.Dali102.Scene15);
        }
    }

    #region Utility

    /// <summary>
    /// Lists the 27 item names SetFeatureData reads and GetFeatureData writes. A name added to
    /// either method must also be added here, or loading will either skip the check for it or
    /// reject files that lack it.
    /// </summary>
    private static bool IsValidDataReceived(FeatureData data)
    {
        var validationList = new[]{
            Utility.FeatureSet.Dali102.ExtendedFadeTimeBase,
            Utility.FeatureSet.Dali102.ExtendedFadeTimeMultiplier,
            Utility.FeatureSet.Dali102.FadeRate,
            Utility.FeatureSet.Dali102.FadeTime,
            Utility.FeatureSet.Dali102.GearGroups,
            Utility.FeatureSet.Dali102.MaxLevel,
            Utility.FeatureSet.Dali102.MinLevel,
            Utility.FeatureSet.Dali102.OperatingMode,
            Utility.FeatureSet.Dali102.PowerOnLevel,
            Utility.FeatureSet.Dali102.Scene0,
            Utility.FeatureSet.Dali102.Scene1,
            Utility.FeatureSet.Dali102.Scene2,
            Utility.FeatureSet.Dali102.Scene3,
            Utility.FeatureSet.Dali102.Scene4,
            Utility.FeatureSet.Dali102.Scene5,
            Utility.FeatureSet.Dali102.Scene6,
            Utility.FeatureSet.Dali102.Scene7,
            Utility.FeatureSet.Dali102.Scene8,
            Utility.FeatureSet.Dali102.Scene9,
            Utility.FeatureSet.Dali102.Scene10,
            Utility.FeatureSet.Dali102.Scene11,
            Utility.FeatureSet.Dali102.Scene12,
            Utility.FeatureSet.Dali102.Scene13,
            Utility.FeatureSet.Dali102.Scene14,
            Utility.FeatureSet.Dali102.Scene15,
            Utility.FeatureSet.Dali102.ShortAddress,
            Utility.FeatureSet.Dali102.SystemFailureLevel,
    };

        // The method group passes each name to ContainsKey, and All stops at the first missing
        // one. Only key presence is checked; column types and row counts are left to the casts in
        // SetFeatureData. The list order has no effect on the result.
        return validationList.All(data.ItemData.ContainsKey);
    }
    #endregion
}
