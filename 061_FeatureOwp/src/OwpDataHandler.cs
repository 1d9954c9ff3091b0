/*
 * Moves the settings of the OWP feature between the view model, a saved FeatureData package and
 * the device scripts. Feature version 2 or lower stores an enabled flag plus a password, while
 * later versions store the ids of the selected features plus a password. Loading converts the
 * package to the driver's version, fills a clone of the model, validates it and returns the clone.
 * Device answers arrive in HandleFeatureDataReceived and are copied into TempModel. For a
 * version-2 script, WriteConfiguration may first read the device's enabled features and set
 * _validateBeforeWriteAction, so that the answer completes the password and feature writes instead
 * of being loaded.
 */
using System;
using String = System.String;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Data;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeatureGenerics.DataHandler;
using ConversionWrapper;
using Utility;
using FeatureGenerics;

namespace FeatureOwp
{
    internal class OwpDataHandler : FeatureDataHandlerBase, IFileDataHandler
    {
        #region Members
        /// <summary>
        /// Holds the write permissions passed to the script's enabled and password writes; the
        /// constructor lets it default to null.
        /// </summary>
        private readonly PrivilegesData _privilegesData;
        /// <summary>
        /// WriteConfiguration sets this before it reads the enabled features, so the next
        /// HandleFeatureDataReceived treats the answer as a pre-write check and not as loaded data.
        /// ReadEnabled clears it, and so does the first answer received while it is set.
        /// </summary>
        private bool _validateBeforeWriteAction;

        #endregion

        #region Constructors

        public OwpDataHandler(OwpViewModel model, PrivilegesData privilegesData = null)
            : base(model, FeatureSet.Owp)
        {
            this._privilegesData = privilegesData;
        }

        #endregion

        #region Properties

        private OwpViewModelData ModelData
        {
            get { return (OwpViewModelData)this.Model; }
        }

        private OwpViewModelData TempModelData
        {
            get { return (OwpViewModelData)this.TempModel; }
        }

        #endregion

        public bool IsDataValidForSaving()
        {
            return this.Model.IsValid;
        }

        #region IFileDataHandler

        /// <summary>
        /// Builds the package to save. An invalid model reports an error and returns a package that
        /// holds only the id, extension and version. When allowSaving is false the same bare
        /// package is returned, but with no error.
        /// </summary>
        public FeatureData GetFeatureData(bool allowSaving)
        {
            FeatureItemData item;
            FeatureData data = new FeatureData(this.FeatureId, this.Model.FeatureIdExtension, this.Model.FeatureVersion);
            if (!this.Model.IsValid)
            {
                string message = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, this.FeatureId);
                this.InvokeErrorMessage(message, null);
                return data;
            }

            if (!allowSaving)
            {
                return data;
            }

            // Older layout: a one-row boolean Enabled table. The password item is added only while
            // the feature is enabled.
            if (this.Model.FeatureVersion <= 2)
            {
                item = new FeatureItemData { ItemName = FeatureSet.Owp.Enabled, FeatureData = new DataTable(FeatureSet.Owp.Enabled) };
                item.FeatureData.Columns.Add(FeatureSet.Owp.Enabled, typeof(Boolean));
                item.FeatureData.Rows.Add(this.ModelData.FeatureEnabled);

                data.ItemData.Add(item.ItemName, item);

                if (this.ModelData.FeatureEnabled)
                {
                    this.WriteConfiguration(data);
                }
            }
            else
            {
                // Newer layout: one string row per selected feature id. The password item is
                // always added, even when nothing is selected.
                var enabledFeaturesTable =
                    new DataTable(FeatureSet.Owp.EnabledFeatures)
                    {
                        Columns = { { FeatureSet.Owp.EnabledFeatures, typeof(string) } }
                    };

                foreach (var feature in this.ModelData.Features.Where(f => f.Selected))
                {
                    enabledFeaturesTable.Rows.Add(feature.FeatureId);
                }

                var enabledFeature = new FeatureItemData
                {
                    ItemName = FeatureSet.Owp.EnabledFeatures,
                    FeatureData = enabledFeaturesTable
                };
                data.ItemData.Add(enabledFeature.ItemName, enabledFeature);
                this.WriteConfiguration(data);
            }
            return data;
        }

        /// <summary>
        /// Loads a saved package. The package must be convertible to the driver's feature version.
        /// The branch further down chooses by data.FeatureVersion as it reads after ConvertData has
        /// run on the package.
        /// </summary>
        public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            int driverFeatureVersion = this.Model.FeatureVersion;
            IFeatureConversion featureConversion = new OwpFeatureConverter();

            if (featureConversion.ConversionPossible(data, driverFeatureVersion))
            {
                List<string> conversionReport = new List<string>();
                try
                {
                    featureConversion.ConvertData(data, driverFeatureVersion, conversionReport);
                }
                catch (Exception)
                {
                    var errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, data.FeatureId);
                    this.InvokeErrorMessage(errorMessage, null);
                    return null;
                }
            }
            else
            {
                var errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, data.FeatureId, data.FeatureVersion);
                this.InvokeErrorMessage(errorMessage, null);
                return null;
            }

            // All loading goes into a clone, so Model is left as it was whenever one of the
            // helpers fails and null is returned.
            var tempModel = (OwpViewModelData)this.Model.Clone();

            if (data.FeatureVersion <= 2)
            {
                if (!this.SetFeatureData(tempModel, data, allowLoadingEnabled, allowLoadingConfiguration))
                {
                    return null;
                }
            }
            else
            {
                if (!this.SetFeatureData(tempModel, data, allowLoadingConfiguration))
                {
                    return null;
                }
            }

            tempModel.Validate();

            return tempModel;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Only a version-1 script can read the enabled flag. Clearing the flag first makes sure
        /// the answer is loaded into TempModel and not treated as a pre-write check.
        /// </summary>
        public override void ReadEnabled()
        {
            this._validateBeforeWriteAction = false;

            if (this.Script is OwpScriptV1 owpScriptV1)
            {
                this.ExecuteReadWriteFunction(() => owpScriptV1.ReadEnabled(this.ReadNode), FeatureSet.Owp.Enabled);
            }
        }

        /// <summary>
        /// Only a version-2 script has a list of enabled features to read.
        /// </summary>
        public override void ReadConfiguration()
        {
            if (this.Script is OwpScriptV2 owpScriptV2)
            {
                this.ExecuteReadWriteFunction(() => owpScriptV2.ReadEnabledFeatures(this.ReadNode), FeatureSet.Owp.EnabledFeatures);
            }
        }

        public override void WriteEnabled()
        {
            if (this.Script is OwpScriptV1 owpScriptV1)
            {
                this.ExecuteReadWriteFunction(() => owpScriptV1.WriteEnabled(this.Model.FeatureEnabled, this.WriteNode, this._privilegesData.AllowConfigurationWrite), FeatureSet.Owp.Enabled);
            }
        }

        /// <summary>
        /// For a version-1 script, the password is written only while the feature is enabled. For a
        /// version-2 script, the code reads the device's enabled features first when three things
        /// hold: that state has not been read yet, the password fields are not all filled, and at
        /// least one feature is selected. Otherwise it writes directly.
        /// </summary>
        public override void WriteConfiguration()
        {
            var model = (OwpViewModel)this.Model;
            var owpScriptV1 = this.Script as OwpScriptV1;

            if (owpScriptV1 != null)
            {
                if (model.FeatureEnabled)
                {
                    this.WritePassword((OwpViewModelData)model);
                }
            }

            var owpScriptV2 = this.Script as OwpScriptV2;
            if (owpScriptV2 == null)
            {
                return;
            }

            // Example: EnabledIsRead is false, Password0 is empty and one feature is selected, so
            // the write is deferred until the device answers.
            if (!model.EnabledIsRead &&
                !ArePasswordTextBoxesFilled((OwpViewModelData)model) &&
                model.Features.Any(f => f.Selected))
            {
                this._validateBeforeWriteAction = true;
                this.ExecuteReadWriteFunction(() => owpScriptV2.ReadEnabledFeatures(this.ReadNode), FeatureSet.Owp.EnabledFeatures);
            }
            else
            {
                this.UpdatePasswordIfEnabledFeatureChanged((OwpViewModelData)model);
            }
        }

        /// <summary>
        /// Called when a script read finishes, with the name of the item read. The name selects how
        /// the single data row is interpreted.
        /// </summary>
        public override void HandleFeatureDataReceived(string featureName)
        {
            System.Data.DataTable featureData = this.Script.GetData(featureName);

            // The flag is used once. Only an EnabledFeatures answer completes the deferred write;
            // any other item is dropped and the flag is still cleared.
            if (this._validateBeforeWriteAction)
            {
                this._validateBeforeWriteAction = false;
                if (featureName == FeatureSet.Owp.EnabledFeatures)
                {
                    // In device data the cell holds a List of strings. The saved layout instead
                    // uses one row per id.
                    var enabledFeatures = (List<string>)featureData.Rows[0][FeatureSet.Owp.EnabledFeatures];
                    this.WriteValidateAction(enabledFeatures.Any());
                    // WriteValidateAction records the device state on TempModelData. ModelData is
                    // then validated and handed to the password and feature write.
                    this.ModelData.Validate();
                    this.UpdatePasswordIfEnabledFeatureChanged(this.ModelData);
                }

                return;
            }

            if (featureName == FeatureSet.Owp.Enabled)
            {
                // The enabled flag from the device goes into TempModelData. It is also recorded as
                // the device state if the read succeeded.
                var isEnabled = (bool)featureData.Rows[0][FeatureSet.Owp.Enabled];
                this.TempModelData.FeatureEnabled = isEnabled;
                this.WriteValidateAction(isEnabled);
            }
            else if (featureName == FeatureSet.Owp.EnabledFeatures)
            {
                var enabledFeatures = (List<string>)featureData.Rows[0][FeatureSet.Owp.EnabledFeatures];
                this.TempModelData.SetEnabledFeatures(enabledFeatures, true);
                this.WriteValidateAction(enabledFeatures.Any());
            }
            else if (featureName == FeatureSet.Owp.Password)
            {
                // Each byte is shown as decimal text, so byte 7 becomes "7".
                var password = (byte[])featureData.Rows[0][FeatureSet.Owp.Password];
                this.TempModelData.Password0.Value = password[0].ToString(CultureInfo.InvariantCulture);
                this.TempModelData.Password1.Value = password[1].ToString(CultureInfo.InvariantCulture);
                this.TempModelData.Password2.Value = password[2].ToString(CultureInfo.InvariantCulture);
                // The fourth field comes from index 4, as in the saved layout.
                this.TempModelData.Password3.Value = password[4].ToString(CultureInfo.InvariantCulture);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// True only when all four password fields are neither null nor empty.
        /// </summary>
        private static bool ArePasswordTextBoxesFilled(OwpViewModelData model)
        {
            if (string.IsNullOrEmpty(model.Password0.Value) ||
                string.IsNullOrEmpty(model.Password1.Value) ||
                string.IsNullOrEmpty(model.Password2.Value) ||
                string.IsNullOrEmpty(model.Password3.Value))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when at least one of the four fields is not an empty string. A null field does not
        /// equal string.Empty, so it counts as filled. Example: "", "", "", "5" returns true.
        /// </summary>
        private static bool AreVeiryTextBoxesFilledWithData(OwpViewModelData model)
        {
            if (model.Password0.Value == string.Empty && 
                model.Password1.Value == string.Empty &&
                model.Password2.Value == string.Empty && 
                model.Password3.Value == string.Empty)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Does nothing while ModelData is invalid. Otherwise it may write the password, and then
        /// it writes the selected feature list through the version-2 script.
        /// </summary>
        private void UpdatePasswordIfEnabledFeatureChanged(OwpViewModelData concreteModel)
        {
            if (!this.ModelData.IsValid)
            {
                return;
            }

            var owpScriptV2 = (OwpScriptV2)this.Script;
            if (owpScriptV2 == null)
            {
                return;
            }

            // The password is written only when a feature is selected and either all fields are
            // filled or the device reports the feature as not enabled. At least one field must
            // also hold data. Example: one feature selected, all four fields filled, gives a
            // password write followed by the feature write.
            if (this.ModelData.Features.Any(f => f.Selected) &&
                (ArePasswordTextBoxesFilled(this.ModelData) || !this.ModelData.IsEnabledInDriver))
            {
                if (AreVeiryTextBoxesFilledWithData(concreteModel))
                {
                    this.WritePassword(this.ModelData);
                }
            }
            else
            {
                // Clearing EnabledIsRead makes the next WriteConfiguration read the device's
                // enabled features again before writing.
                this.ModelData.EnabledIsRead = false;
            }

            this.ExecuteReadWriteFunction(() => owpScriptV2.WriteEnabledFeatures(this.ModelData.Features, this.WriteNode), FeatureSet.Owp.EnabledFeatures);
        }

        /// <summary>
        /// Sends the four password fields to the device as four bytes. Empty or null fields become
        /// 0.
        /// </summary>
        private void WritePassword(OwpViewModelData viewModel)
        {
            // The device password is the four fields, one byte each, as the scripts write it.
            var password = new byte[4];
            // byte.Parse accepts only 0 to 255. Example: "12" gives 12, "" gives 0, and "300"
            // throws an OverflowException.
            password[0] = !string.IsNullOrEmpty(viewModel.Password0.Value) ? byte.Parse(viewModel.Password0.Value) : (byte)0;
            password[1] = !string.IsNullOrEmpty(viewModel.Password1.Value) ? byte.Parse(viewModel.Password1.Value) : (byte)0;
            password[2] = !string.IsNullOrEmpty(viewModel.Password2.Value) ? byte.Parse(viewModel.Password2.Value) : (byte)0;
            password[3] = !string.IsNullOrEmpty(viewModel.Password3.Value) ? byte.Parse(viewModel.Password3.Value) : (byte)0;

            // The write passes the AllowEnabledWrite permission, while WriteEnabled passes
            // AllowConfigurationWrite.
            this.ExecuteReadWriteFunction(() => ((OwpScript)this.Script).WritePassword(password, this.WriteNode, this._privilegesData.AllowEnabledWrite), FeatureSet.Owp.Password);
        }

        /// <summary>
        /// Adds the Password item to a package being saved as a one-row string column.
        /// </summary>
        private void WriteConfiguration(FeatureData data)
        {
            DataTable table = new DataTable(FeatureSet.Owp.Password);
            DataColumn column = table.Columns.Add(FeatureSet.Owp.Password, typeof(String));

            if (this.ModelData.Password0.Value.Equals(string.Empty) &&
                this.ModelData.Password1.Value.Equals(string.Empty) &&
                this.ModelData.Password2.Value.Equals(string.Empty) &&
                this.ModelData.Password3.Value.Equals(string.Empty))
            {
                // An empty string marks a package with no password, and the newer loader checks
                // for exactly this.
                table.Rows.Add(string.Empty);
            }
            else
            {
                // Saved as a five-byte buffer: the four fields fill indices 0, 1, 2 and 4, and
                // index 3 stays zero; the loaders take the fourth field from index 4. Every field
                // is parsed here without a fallback, so a partly filled password throws, unlike
                // WritePassword.
                var password = new byte[5];
                password[0] = byte.Parse(this.ModelData.Password0.Value);
                password[1] = byte.Parse(this.ModelData.Password1.Value);
                password[2] = byte.Parse(this.ModelData.Password2.Value);
                password[4] = byte.Parse(this.ModelData.Password3.Value);
                // ConversionDllWrapper.Convert turns the byte buffer into the stored string. The
                // loaders reverse it with DeConvert and read indices 0, 1, 2 and 4.
                table.Rows.Add(ConversionDllWrapper.Convert(password));
            }

            FeatureItemData item = new FeatureItemData { ItemName = FeatureSet.Owp.Password, FeatureData = table };
            data.ItemData.Add(item.ItemName, item);
        }

        /// <summary>
        /// Records the device state only when the last read or write succeeded, per
        /// ReadWriteResult. A failed read leaves EnabledIsRead unchanged, so WriteConfiguration
        /// keeps checking the device.
        /// </summary>
        private void WriteValidateAction(bool isEnabled)
        {
            if (this.ReadWriteResult)
            {
                this.TempModelData.IsEnabledInDriver = isEnabled;
                this.TempModelData.EnabledIsRead = true;
            }
        }

        /// <summary>
        /// Loader for version 2 or lower. It fails with an error when the Enabled item is missing.
        /// When allowLoadingEnabled is false, the enabled flag stays as cloned from the current
        /// model and decides whether the password is loaded.
        /// </summary>
        private bool SetFeatureData(OwpViewModelData tempModel, FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            if (!data.ItemData.ContainsKey(FeatureSet.Owp.Enabled))
            {
                var errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, this.FeatureId);
                this.InvokeErrorMessage(errorMessage, null);
                return false;
            }

            // Loading the enabled flag also blanks every password and verify field. A disabled
            // package therefore leaves no password behind.
            if (allowLoadingEnabled)
            {
                var featureEnabled = data.ItemData[FeatureSet.Owp.Enabled];
                tempModel.FeatureEnabled = (bool)featureEnabled.FeatureData.Rows[0][FeatureSet.Owp.Enabled];
                tempModel.Password0.Value = string.Empty;
                tempModel.Password1.Value = string.Empty;
                tempModel.Password2.Value = string.Empty;
                tempModel.Password3.Value = string.Empty;
                tempModel.Verify0.Value = string.Empty;
                tempModel.Verify1.Value = string.Empty;
                tempModel.Verify2.Value = string.Empty;
                tempModel.Verify3.Value = string.Empty;
            }

            // The password is loaded only when configuration loading is allowed and the feature is
            // enabled; otherwise the load succeeds without it.
            if (!allowLoadingConfiguration || !tempModel.FeatureEnabled)
            {
                return true;
            }

            if (!data.ItemData.ContainsKey(FeatureSet.Owp.Password))
            {
                this.InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, this.FeatureId), null);
                return false;
            }

            var featurePassword = data.ItemData[FeatureSet.Owp.Password];
            // Each password field and its verify field get the same decimal text, taken from bytes
            // 0, 1, 2 and 4 of the decoded buffer.
            var password = ConversionDllWrapper.DeConvert((string)featurePassword.FeatureData.Rows[0][FeatureSet.Owp.Password]);
            tempModel.Password0.Value = password[0].ToString(CultureInfo.InvariantCulture);
            tempModel.Verify0.Value = password[0].ToString(CultureInfo.InvariantCulture);
            tempModel.Password1.Value = password[1].ToString(CultureInfo.InvariantCulture);
            tempModel.Verify1.Value = password[1].ToString(CultureInfo.InvariantCulture);
            tempModel.Password2.Value = password[2].ToString(CultureInfo.InvariantCulture);
            tempModel.Verify2.Value = password[2].ToString(CultureInfo.InvariantCulture);
            tempModel.Password3.Value = password[4].ToString(CultureInfo.InvariantCulture);
            tempModel.Verify3.Value = password[4].ToString(CultureInfo.InvariantCulture);

            return true;
        }

        /// <summary>
        /// Loader for newer versions. It succeeds without changes when configuration loading is off
        /// or the model offers no features. It fails with an error when the Password item is
        /// missing.
        /// </summary>
        private bool SetFeatureData(OwpViewModelData tempModel, FeatureData data, bool allowLoadingConfiguration)
        {
            if (!allowLoadingConfiguration)
            {
                return true;
            }

            if (!tempModel.Features.Any())
            {
                return true;
            }

            if (!data.ItemData.ContainsKey(FeatureSet.Owp.Password))
            {
                var errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, this.FeatureId);
                this.InvokeErrorMessage(errorMessage, null);
                return false;
            }

            var featureEnabledFeatures = data.ItemData[FeatureSet.Owp.EnabledFeatures];
            // Reads back one id per row, the reverse of the layout GetFeatureData writes.
            var enabledFeatures = featureEnabledFeatures.FeatureData.Rows.Cast<DataRow>().Select(row => row.Field<string>(FeatureSet.Owp.EnabledFeatures)).ToList();
            tempModel.SetEnabledFeatures(enabledFeatures, false);

            var featurePassword = data.ItemData[FeatureSet.Owp.Password];
            var passwordFeatureValue = (string)featurePassword.FeatureData.Rows[0][FeatureSet.Owp.Password];

            // An empty stored string means no password, so all eight fields are blanked, mirroring
            // the empty row that saving writes.
            if (passwordFeatureValue == string.Empty)
            {
                tempModel.Password0.Value = string.Empty;
                tempModel.Password1.Value = string.Empty;
                tempModel.Password2.Value = string.Empty;
                tempModel.Password3.Value = string.Empty;
                tempModel.Verify0.Value = string.Empty;
                tempModel.Verify1.Value = string.Empty;
                tempModel.Verify2.Value = string.Empty;
                tempModel.Verify3.Value = string.Empty;
                return true;
            }

            // Decodes the stored string and fills each pair of fields from bytes 0, 1, 2 and 4, as
            // the older loader does.
            var password = ConversionDllWrapper.DeConvert(passwordFeatureValue);
            tempModel.Password0.Value = password[0].ToString(CultureInfo.InvariantCulture);
            tempModel.Verify0.Value = password[0].ToString(CultureInfo.InvariantCulture);
            tempModel.Password1.Value = password[1].ToString(CultureInfo.InvariantCulture);
            tempModel.Verify1.Value = password[1].ToString(CultureInfo.InvariantCulture);
            tempModel.Password2.Value = password[2].ToString(CultureInfo.InvariantCulture);
            tempModel.Verify2.Value = password[2].ToString(CultureInfo.InvariantCulture);
            tempModel.Password3.Value = password[4].ToString(CultureInfo.InvariantCulture);
            tempModel.Verify3.Value = password[4].ToString(CultureInfo.InvariantCulture);

            return true;
        }
        #endregion
    }
}
