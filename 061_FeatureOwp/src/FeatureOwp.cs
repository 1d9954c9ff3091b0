using System.Collections.Generic;
using System.Data;

using CommLayer;

using DeviceLayerInterface;

using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Scripts;

using NetworkLayout;

namespace FeatureOwp
{
    public class FeatureOwp : IFeaturePlugin
    {

        #region IFeaturePlugin interface methods

        // Gets the owp feature id
        public string FeatureId
        {
            get
            {
                return Utility.FeatureSet.Owp.FeatureId;
            }
        }

        /* * Function: GetViewModel
         *
         * Description: Creates and returns the viewModel for OwpFeature
         */
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored; the view model always uses the
            // owp id and short name.
            return new OwpViewModel(Utility.FeatureSet.Owp.FeatureId, Utility.FeatureSet.Owp.ShortName, featureVersion);
        }

        /* * Function: GetDataHandler
         *
         * Description: Creates and returns the dataHandler for OwpFeature
         */
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, Utility.IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // If the view model is not an OwpViewModel, the cast passes null to the handler.
            return new OwpDataHandler(viewModel as OwpViewModel, privilegesData);
        }

        /* * Function: GetScript
         *
         * Description: Creates and returns the scripts for OwpFeature
         */
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Script ids are matched exactly and case-sensitively. An unknown id returns null, so
            // callers must handle a missing script.
            if (scriptId == "OWPSCRIPTV1")
            {
                return new OwpScriptV1(commManager);
            }
            else if (scriptId == "OWPSCRIPTV2")
            {
                return new OwpScriptV2(commManager);
            }
            else if (scriptId == "OWPTOGGLESCRIPT")
            {
                return new OwpScriptV3(commManager);
            }
            else if (scriptId == "OwpDimScript")
            {
                return new OwpScriptV4(commManager);
            }
            else if (scriptId == "OwpEnumerationScript")
            {
                return new OwpScriptV5(commManager);
            }
            else
            {
                return null;
            }
        }

        /* * Function: InitializeViewModel
         *
         * Description: This method will be called when recreating the feature and the device is NOT in
         * SETTINGMODE, tells feature viewmodel to update itself based on instance NetworkNode.
         */
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            // Owp does not rebuild its view model from a read node.
            return;
        }

        #endregion IFeaturePlugin interface methods

    } // end of class FeatureOwp

} // end of namespace FeatureOwp

// Responsible for owp feature data conversion
internal class OwpFeatureConverter : IFeatureConversion
{
    // Checks for convertibility of owp data
    public bool ConversionPossible(FeatureData data, int targetVersion)
    {
        // Any lower or equal source version counts as convertible, so the two explicit cases give
        // the same answer as the final check.
        if (data.FeatureVersion == 2 && targetVersion > 2)
            return true;
        else if (data.FeatureVersion == 4 && targetVersion == 6)
            return true;

        return data.FeatureVersion <= targetVersion ? true : false;
    }

    // Converts owp to target version
    public void ConvertData(FeatureData data, int targetVersion, List<string> warnings)
    {
        // Each step below sets the new version before the next check runs, so one call walks the
        // chain in order (1 or 2 to 4, then 5, then 6, then 7) until the target is reached. For
        // example, version 2 with target 6 passes through 4 and 5 and ends at 6.
        if (data.FeatureVersion < targetVersion)
        {
            if (data.FeatureVersion == 1 && targetVersion > 2)
            {
                ConvertToV1(data);
            }

            if (data.FeatureVersion == 2 && targetVersion > 2)
            {
                ConvertToV4(data);
            }

            if (data.FeatureVersion == 4 && targetVersion > 4)
            {
                ConvertToV5(data);
            }

            if (data.FeatureVersion == 5 && targetVersion > 5)
            {
                ConvertToV6(data);
            }

            if (data.FeatureVersion == 6 && targetVersion > 6)
            {
                ConvertToV7(data);
            }
        }
    }

    // Converts owp version 1 data to version 4
    private static void ConvertToV1(FeatureData data)
    {
        data.FeatureVersion = 4;

        var owpFeatures = new List<string>
        {
            Utility.FeatureSet.AloMin.FeatureId,
            Utility.FeatureSet.Lanralin.FeatureId,
            Utility.FeatureSet.MtpIndoor.FeatureId,
            Utility.FeatureSet.MtpOutdoor.FeatureId,
            Utility.FeatureSet.Clo.FeatureId,
            Utility.FeatureSet.CloLite.FeatureId,
            Utility.FeatureSet.LumenSelection.FeatureId
        };

        // The enabled flag is read from the first row of its own item. The cast throws if that
        // item, row or value is missing, or if the value is not a bool, so version 1 data must
        // carry it.
        ConvertToOwpv1Data(data, owpFeatures, (bool) data.ItemData[Utility.FeatureSet.Owp.Enabled].FeatureData.Rows[0][Utility.FeatureSet.Owp.Enabled]);

        // The enabled flag is dropped once its value is folded into the new items, so version 4
        // data holds only the enabled-features list and, when disabled, a password entry.
        data.ItemData.Remove(Utility.FeatureSet.Owp.Enabled);
    }

    // Converts owp version 2 data to version 4
    private static void ConvertToV4(FeatureData data)
    {
        data.FeatureVersion = 4;

        // This list matches the version 1 list plus MinDimLevelOneToTenVolt.
        var owpFeatures = new List<string>
        {
            Utility.FeatureSet.AloMin.FeatureId,
            Utility.FeatureSet.Lanralin.FeatureId,
            Utility.FeatureSet.MtpIndoor.FeatureId,
            Utility.FeatureSet.MtpOutdoor.FeatureId,
            Utility.FeatureSet.Clo.FeatureId,
            Utility.FeatureSet.CloLite.FeatureId,
            Utility.FeatureSet.LumenSelection.FeatureId,
            Utility.FeatureSet.MinDimLevelOneToTenVolt.FeatureId
        };

        // As in the version 1 path, the enabled flag must be present as a bool in the first row,
        // or the cast throws.
        ConvertToOwpv1Data(data, owpFeatures, (bool) data.ItemData[Utility.FeatureSet.Owp.Enabled].FeatureData.Rows[0][Utility.FeatureSet.Owp.Enabled]);

        data.ItemData.Remove(Utility.FeatureSet.Owp.Enabled);
    }

    // Converts to owp version 5
    private static void ConvertToV5(FeatureData data)
    {
        data.FeatureVersion = 5;
    }

    // Converts to owp version 6
    private static void ConvertToV6(FeatureData data)
    {
        data.FeatureVersion = 6;
    }

    // Converts to owp version 7
    private static void ConvertToV7(FeatureData data)
    {
        data.FeatureVersion = 7;
    }

    // Builds the enabled features data, or an empty password when owp is not enabled
    private static void ConvertToOwpv1Data(FeatureData data, List<string> owpFeatures, bool owpEnabled)
    {
        DataTable enabledFeaturesTable = new DataTable(Utility.FeatureSet.Owp.EnabledFeatures);
        DataColumn enabledFeaturesColumn = enabledFeaturesTable.Columns.Add(Utility.FeatureSet.Owp.EnabledFeatures, typeof(string));

        if (owpEnabled)
        {
            foreach (string feature in owpFeatures)
            {
                string featureName = feature;
                enabledFeaturesTable.Rows.Add(featureName);
            }
        }
        else
        {
            FeatureItemData passwordItemData = new FeatureItemData()
            {
                ItemName = Utility.FeatureSet.Owp.Password
            };

            DataTable owpPasswordTable = new DataTable(Utility.FeatureSet.Owp.Password);
            owpPasswordTable.Columns.Add(Utility.FeatureSet.Owp.Password, typeof(string));
            owpPasswordTable.Rows.Add(string.Empty);
            passwordItemData.FeatureData = owpPasswordTable;

            // ItemData.Add throws if an item with this name already exists, so data passed in must
            // not already hold a password or enabled-features item.
            data.ItemData.Add(passwordItemData.ItemName, passwordItemData);
        }

        FeatureItemData enabledfeaturesItemData = new FeatureItemData()
        {
            ItemName = Utility.FeatureSet.Owp.EnabledFeatures,
            FeatureData = enabledFeaturesTable
        };

        data.ItemData.Add(enabledfeaturesItemData.ItemName, enabledfeaturesItemData);
    }
}
