/*
 * Moves the wired scene feature's per-group dim settings between the view model, saved files and
 * the device script. Saving turns the model's group list into a DataTable with one row per group.
 * Loading clones the model, fills the clone from that table and validates it. Reset, read and
 * write each pass a script call to ExecuteReadWriteFunction under the feature's Values name, and
 * device data for that name is copied into TempModel. Without full functionality, only the first
 * 21 groups are stored or loaded.
 */
using System.Data;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeaturesHandler.Scripts.ActiLume;
using FeaturesHandler.ViewModel;
using Languages;
using Utility;

namespace FeaturesHandler.DataHandler
{
    internal class ActiLumeWiredSceneDataHandler : FeatureDataHandlerBase, IFileDataHandler
    {
        /// <summary>
        /// Model and TempModel cast the base models to the wired scene type, so the cast throws if
        /// the base holds any other type.
        /// </summary>
        private ActiLumeWiredSceneViewModelData Model => (ActiLumeWiredSceneViewModelData)base.Model;

        private ActiLumeWiredSceneViewModelData TempModel => (ActiLumeWiredSceneViewModelData)base.TempModel;

        public ActiLumeWiredSceneDataHandler(ActiLumeWiredSceneViewModel viewModel)
            : base(viewModel, FeatureSet.ActiLumeWiredScene)
        {
        }

        public bool IsDataValidForSaving()
        {
            return base.Model.IsValid;
        }

        /// <summary>
        /// An invalid model still yields a FeatureData, but with no item data and after an error
        /// message is raised, so callers get an empty container rather than null.
        /// </summary>
        public FeatureData GetFeatureData(bool allowSaving)
        {
            FeatureData featureData = new FeatureData(base.FeatureId, base.Model.FeatureIdExtension, base.Model.FeatureVersion);
            if (!base.Model.IsValid)
            {
                string displayText = string.Format(DataHandlerStrings.SaveFeatureErrorFormat, base.FeatureId);
                string displayTextReason = null;
                InvokeErrorMessage(displayText, displayTextReason);
                return featureData;
            }
            FeatureItemData featureItemData = new FeatureItemData();
            DataTable featureData2 = CreateGroupDataTable();
            featureItemData.ItemName = FeatureSet.ActiLumeWiredScene.Values;
            featureItemData.FeatureData = featureData2;
            featureData.ItemData.Add(featureItemData.ItemName, featureItemData);
            return featureData;
        }

        /// <summary>
        /// Returns null when the data has no item under the Values key. Imported values go into a
        /// clone, so the live Model is not changed by the import itself.
        /// </summary>
        public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            if (!data.ItemData.ContainsKey(FeatureSet.ActiLumeWiredScene.Values))
            {
                string displayText = string.Format(DataHandlerStrings.SaveFeatureErrorFormat, base.FeatureId);
                string displayTextReason = null;
                InvokeErrorMessage(displayText, displayTextReason);
                return null;
            }
            ActiLumeWiredSceneViewModelData importData = (ActiLumeWiredSceneViewModelData)Model.Clone();
            FeatureItemData featureItemData = data.ItemData[FeatureSet.ActiLumeWiredScene.Values];
            SetWiredSceneData(featureItemData.FeatureData, importData);
            // Validate runs after all rows are copied, so the check sees the imported values
            // together.
            importData.Validate();
            return importData;
        }

        /// <summary>
        /// Reset sends the model's current scene as a command rather than writing any group data.
        /// </summary>
        public override void ResetConfiguration()
        {
            ActiLumeWiredSceneScript sceneScript = (ActiLumeWiredSceneScript)base.Script;
            ExecuteReadWriteFunction(delegate
            {
                sceneScript.SendSceneCommand(Model.Scene, WriteNode);
            }, FeatureSet.ActiLumeWiredScene.Values);
        }

        public override void ReadConfiguration()
        {
            ActiLumeWiredSceneScript sceneScript = (ActiLumeWiredSceneScript)base.Script;
            ExecuteReadWriteFunction(delegate
            {
                sceneScript.QueueSceneWrites(Model.Scene, ReadNode);
            }, FeatureSet.ActiLumeWiredScene.Values);
        }

        /// <summary>
        /// Write sends every group in the model together with the scene, even when saving to file
        /// is limited to 21 groups.
        /// </summary>
        public override void WriteConfiguration()
        {
            ActiLumeWiredSceneScript sceneScript = (ActiLumeWiredSceneScript)base.Script;
            ExecuteReadWriteFunction(delegate
            {
                sceneScript.QueueSceneDataWrites(SceneDataList(), Model.Scene, WriteNode);
            }, FeatureSet.ActiLumeWiredScene.Values);
        }

        /// <summary>
        /// Data is fetched for any feature name, but it is applied only for the Values name, and
        /// into TempModel rather than Model.
        /// </summary>
        public override void HandleFeatureDataReceived(string featureName)
        {
            DataTable data = base.Script.GetData(featureName);
            if (featureName == FeatureSet.ActiLumeWiredScene.Values)
            {
                SetWiredSceneData(data, TempModel);
            }
        }

        private DataTable CreateGroupDataTable()
        {
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add(FeatureSet.ActiLumeWiredScene.GroupDimBehavior, typeof(int));
            dataTable.Columns.Add(FeatureSet.ActiLumeWiredScene.GroupDimLevel, typeof(int));
            // In limited mode exactly 21 rows are written; for example, with 32 groups only
            // indexes 0 to 20 are saved. The list must hold at least 21 entries, or indexing
            // throws.
            int num = (Model.FullFunctionality ? Model.GroupData.Parameters.Count : 21);
            for (int i = 0; i < num; i++)
            {
                ActiLumeWiredSceneGroupData activiLumeWiredSceneGroupData = Model.GroupData.Parameters[i];
                // Values are added in column order: behavior first, then level.
                dataTable.Rows.Add(activiLumeWiredSceneGroupData.DimBehavior.Value, activiLumeWiredSceneGroupData.DimLevel.Value);
            }
            return dataTable;
        }

        /// <summary>
        /// Builds one entry per group in list order, copying DimLevel into GroupDimLevel.
        /// </summary>
        private System.Collections.Generic.List<ActiLumeWiredSceneData> SceneDataList()
        {
            System.Collections.Generic.List<ActiLumeWiredSceneData> list = new System.Collections.Generic.List<ActiLumeWiredSceneData>();
            foreach (ActiLumeWiredSceneGroupData parameter in Model.GroupData.Parameters)
            {
                ActiLumeWiredSceneData activiLumeWiredSceneData = new ActiLumeWiredSceneData();
                activiLumeWiredSceneData.DimBehavior = parameter.DimBehavior.Value;
                activiLumeWiredSceneData.GroupDimLevel = parameter.DimLevel.Value;
                list.Add(activiLumeWiredSceneData);
            }
            return list;
        }

        private void SetWiredSceneData(DataTable groupData, ActiLumeWiredSceneViewModelData model)
        {
            // FullFunctionality is read from Model even when filling the clone or TempModel. In
            // full mode the table's row count sets the loop, so a table with more rows than the
            // model has groups throws. In limited mode the table needs at least 21 rows.
            int num = (Model.FullFunctionality ? groupData.Rows.Count : 21);
            for (int i = 0; i < num; i++)
            {
                model.GroupData.Parameters[i].DimBehavior.Value = groupData.Rows[i].Field<int>(FeatureSet.ActiLumeWiredScene.GroupDimBehavior);
                model.GroupData.Parameters[i].DimLevel.Value = groupData.Rows[i].Field<int>(FeatureSet.ActiLumeWiredScene.GroupDimLevel);
            }
        }
    }
}
