/*
 * Writes a Lanralin value, when one is given, into every device master that carries the Lanralin
 * feature. `RunActivity` first checks that the write device offers Lanralin. It then builds a
 * single `FeatureData` holding a value item and an enabled item, and hands it to each matching
 * feature info's data handler. One failed write stops the activity with a not-supported message.
 * Otherwise an info log names the read and write devices and the master that was re-enabled. A
 * null value skips all of this and succeeds at once.
 */
using ActivitiesInterface;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using Languages;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Utility;

namespace FeaturesHandler.Activity
{
    public class CreateLanralinFeatureActivity : ActivitiesInterface.Activity
    {
        private readonly ICreateLanralinFeatureActivityContent _activityContent;

        public CreateLanralinFeatureActivity(ICreateLanralinFeatureActivityContent activityContent, bool waitForUserInput)
             : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get
            {
                return Strings.ResourceText03;
            }
        }

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(CreateLanralinFeatureActivityStep), CreateLanralinFeatureActivityStep.CreateFeature));
        }

        protected override void RunActivity()
        {
            // A null `LanralinValueToWrite` means nothing to write, and the activity ends with
            // success without touching any device.
            if (_activityContent.LanralinValueToWrite != null)
            {
                FeatureData featureData;
                // `lanralinFeatureDisabled` only controls the log: it is set after the first
                // matching device, so `reenableLogParts` holds at most one entry.
                bool lanralinFeatureDisabled;
                // If the write device has no Lanralin feature, the step is reported as skipped and ends
                // unsuccessful.
                if (_activityContent.WriteDevice.Features.Exists(x => x.FeatureId == FeatureSet.Lanralin.FeatureId))
                {
                    List<string> reenableLogParts = new List<string>();
                    // One FeatureData instance is built once and passed to every master that
                    // carries Lanralin.
                    featureData = CreateLanralinFeatureData();
                    lanralinFeatureDisabled = false;
                    // `DeviceFeatures` maps each device to its master handlers, and the feature
                    // infos of all of one device's handlers are searched together.
                    foreach (KeyValuePair<IDevice, LinkedList<MasterFeatureHandler.IMasterFeatureHandler>> pair in _activityContent.DeviceFeatures)
                    {
                        // SingleOrDefault throws if one device's masters together hold more than
                        // one Lanralin feature info.
                        IFeatureInfo writeFeatureInfo = pair.Value.SelectMany(f => f.FeatureInfos).SingleOrDefault(x => x.FeatureSettings.FeatureId.Equals(FeatureSet.Lanralin.FeatureId));

                        if (writeFeatureInfo != null)
                        {
                            if (!lanralinFeatureDisabled)
                            {
                                reenableLogParts.Add(string.Format(Strings.CreateLanralinFeatureActivity_LogReenableMaster,
                                    featureData.FeatureId,
                                    featureData.FeatureIdExtension,
                                    featureData.FeatureVersion) +
                                    string.Format(Strings.CreateLanralinFeatureActivity_LogReenableMaster2,
                                    writeFeatureInfo.FeatureSettings.FeatureId,
                                    writeFeatureInfo.FeatureSettings.FeatureIdExtension,
                                    writeFeatureInfo.FeatureSettings.FeatureVersion));
                                lanralinFeatureDisabled = true;
                            }

                            // A false return stops the loop, so devices later in the iteration are
                            // not written while earlier ones already were.
                            if (!writeFeatureInfo.DataHandlerFacade.SetFeatureData(featureData, true))
                            {
                                // The tuple holds the step name, the not-supported message id as a
                                // string, and format arguments made of that id and Lanralin's long
                                // name.
                                _activityContent.StepAndGuiMessageParams = new Tuple<string, string, object[]>(
                            Enum.GetName(typeof(CreateLanralinFeatureActivityStep), CreateLanralinFeatureActivityStep.CreateFeature),
                            ((int)BaseStrings.ActivitiesInterfaceStrings_Step_Error_NotSupported).ToString(),
                            new object[] { (int)BaseStrings.ActivitiesInterfaceStrings_Step_Error_NotSupported, FeatureSet.Lanralin.LongName });
                                FinishAsUnsuccessful();
                                return;
                            }
                        }
                    }

                    // If no master carries Lanralin, the log lists no masters and the activity still
                    // succeeds.
                    InvokeLoggableEvent(string.Format(Strings.CreateLanralinFeatureActivity_LogCreateLanralin,
                        _activityContent.ReadDevice) +
                        string.Format(Strings.CreateLanralinFeatureActivity_LogCreateLanralin2,
                        _activityContent.WriteDevice) +
                        string.Format(Strings.CreateLanralinFeatureActivity_LogReenableMasters,
                        string.Join("", reenableLogParts.ToArray())),
                        LoggableEventArgs.Levels.Info, LoggableEventArgs.Type.Operation);
                }
                else
                {
                    // Skipping uses the parameterless `StepAndGuiMessage` rather than
                    // `StepAndGuiMessageParams`.
                    _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(CreateLanralinFeatureActivityStep), CreateLanralinFeatureActivityStep.CreateFeature), ((int) BaseStrings.ActivitiesInterfaceStrings_Step_Skipping).ToString());
                    FinishAsUnsuccessful();
                    return;
                }
            }

            // Reached both when no value was given and after every matching master accepted the
            // data.
            InvokeDone(new SuccessPurpose());
        }

        private FeatureData CreateLanralinFeatureData()
        {
            // The feature is created with the Lanralin id, a null extension and version 1.
            FeatureData featureData = new FeatureData(FeatureSet.Lanralin.FeatureId, null, 1);

            // Each item is a one-column, one-row `DataTable` named after the item. For example, a
            // value of 5 gives a table with one int column and the single row [5]. The column type
            // is int, so `Rows.Add` throws if the value cannot be stored as int.
            DataTable dataTableValue = new DataTable(FeatureSet.Lanralin.Value);
            dataTableValue.Columns.Add(FeatureSet.Lanralin.Value, typeof(int));
            dataTableValue.Rows.Add(_activityContent.LanralinValueToWrite);
            FeatureItemData valueFeatureItemData = new FeatureItemData
            {
                ItemName = FeatureSet.Lanralin.Value,
                FeatureData = dataTableValue
            };
            // `ItemData` is keyed by `ItemName`, and each of the two items uses its own Lanralin
            // item name.
            featureData.ItemData.Add(valueFeatureItemData.ItemName, valueFeatureItemData);


            DataTable dataTableEnabled = new DataTable(FeatureSet.Lanralin.Enabled);
            dataTableEnabled.Columns.Add(FeatureSet.Lanralin.Enabled, typeof(bool));
            // The enabled item is set to true on every write, so the written feature is always
            // enabled.
            dataTableEnabled.Rows.Add(true);
            FeatureItemData enabledFeatureItemData = new FeatureItemData
            {
                ItemName = FeatureSet.Lanralin.Enabled,
                FeatureData = dataTableEnabled
            };
            featureData.ItemData.Add(enabledFeatureItemData.ItemName, enabledFeatureItemData);

            return featureData;
        }
    }
}
