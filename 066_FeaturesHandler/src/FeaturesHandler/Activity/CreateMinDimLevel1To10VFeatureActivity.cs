/*
 * Writes a minimum dim level for the 1–10 V interface into the feature data of devices.
 * RunActivity checks the shared content, builds one FeatureData from the content's light level and
 * the write device's feature version, and pushes it into every entry of DeviceFeatures that
 * carries the feature. It then logs the read and write devices and finishes as a success. A
 * missing light level counts as success with nothing written; each other failed check sets a
 * step/message tuple on the content and ends the activity as unsuccessful.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeaturesHandler.MasterFeatureHandler;
using Utility;

namespace FeaturesHandler.Activity
{
    public class CreateMinDimLevel1To10VFeatureActivity : global::ActivitiesInterface.Activity
    {
        #region Fields

        /// <summary>
        /// Typed reference to the content also handed to the base class; it supplies the devices
        /// and light level, and receives the step and GUI messages.
        /// </summary>
        private readonly ICreateMinDimLevel1To10VFeatureActivityContent _activityContent;

        #endregion

        #region Constructors

        public CreateMinDimLevel1To10VFeatureActivity(ICreateMinDimLevel1To10VFeatureActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
            
        }

        #endregion
        #region Properties

        public override string Name
        {
            get { return Strings.ResourceText04; }

        }

        #endregion

        #region Methods

        protected override void ResetActivity()
        {
            // Puts the content back on the normal step name, so a rerun starts from the main step
            // rather than from a failure step set by an earlier run.
            _activityContent.SetCurrentStep(Enum.GetName(typeof(CreateMinDimLevel1To10VFeatureActivityStep), (int)CreateMinDimLevel1To10VFeatureActivityStep.CreateMinDimLevel1To10V));
        }

        protected override void RunActivity()
        {
            // A null light level means there is nothing to write, so the activity ends
            // successfully without touching any device.
            if (!_activityContent.LightLevelToWrite.HasValue)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            if (!_activityContent.WriteDevice.Features.Exists(x => x.FeatureId == FeatureSet.MinDimLevelOneToTenVolt.FeatureId))
            {
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(CreateMinDimLevel1To10VFeatureActivityStep), (int)CreateMinDimLevel1To10VFeatureActivityStep.MissingWriteFeature),
                                              Strings.CreateMinDimTo10vOneSubscriberOneGroupWriteDevNoFeature.ToString());
                FinishAsUnsuccessful();
                return;
            }

            // A write device that also has the controls interface selection feature is rejected
            // with the feature-missing message, before any data is built or written.
            if (_activityContent.WriteDevice.Features.Exists(x => x.FeatureId == FeatureSet.ControlsInterfaceSelection.FeatureId))
            {
                _activityContent.StepAndGuiMessageParams = new Tuple<string, string, object[]>(Enum.GetName(typeof(CreateMinDimLevel1To10VFeatureActivityStep),
                                (int) CreateMinDimLevel1To10VFeatureActivityStep.MissingWriteFeature),
                                Strings.FeatureIsMissingOnDevice.ToString(),
                                new object[] {Strings.FeatureIsMissingOnDevice, FeatureSet.MinDimLevelOneToTenVolt.LongName });
                    FinishAsUnsuccessful();
                    return;
            }
            var mesg = new List<string>();
            // Find cannot return null here because the existence check above already passed; the
            // version read here is used for the data written to every device.
            var featureVersion = _activityContent.WriteDevice.Features.Find(x => x.FeatureId == FeatureSet.MinDimLevelOneToTenVolt.FeatureId).FeatureVersion;
            var featureData = GetFeatureData(featureVersion);
            var canWriteFeature = false;
            foreach(var deviceFeatures in _activityContent.DeviceFeatures)
            {
                // SingleOrDefault throws if one entry's feature infos hold more than one match for
                // this feature id; entries without it are skipped.
                var featureInfo = deviceFeatures.Value.SelectMany(f => f.FeatureInfos).SingleOrDefault(x => x.FeatureSettings.FeatureId.Equals(FeatureSet.MinDimLevelOneToTenVolt.FeatureId));
                if (featureInfo == null)
                    continue;
                
                // The flag makes sure only the first matching entry adds a line to mesg, so the
                // log holds at most one target/source pair however many devices are written.
                if(!canWriteFeature)
                {
                    mesg.Add(string.Format(global::Languages.Strings.Feature_Id0__IdExt1_Version2, featureData.FeatureId,featureData.FeatureIdExtension, featureData.FeatureVersion)+
                             string.Format(global::Languages.Strings.SourceFeature_Id0__IdExt1_Version2, featureInfo.FeatureSettings.FeatureId, featureInfo.FeatureSettings.FeatureIdExtension, featureInfo.FeatureSettings.FeatureVersion));
                    canWriteFeature = true;
                }
                // A failed write stops the loop at once. Entries written before it keep the new
                // data, and no summary is logged.
                if (!featureInfo.DataHandlerFacade.SetFeatureData(featureData, true))
                {
                    _activityContent.StepAndGuiMessageParams = new Tuple<string, string, object[]>(Enum.GetName(typeof(CreateMinDimLevel1To10VFeatureActivityStep), (int)CreateMinDimLevel1To10VFeatureActivityStep.MissingWriteFeature),
                              Strings.FeatureCouldNotBeWritten.ToString(),
                              new object[] {Strings.FeatureCouldNotBeWritten,FeatureSet.MinDimLevelOneToTenVolt.LongName});
                    FinishAsUnsuccessful();
                    return;
                }
            }
            // The summary is also logged when no entry matched; the message list is then empty and
            // the run still counts as a success.
            base.InvokeLoggableEvent(string.Format(global::Languages.Strings.DeviceId0__device_Type1__OperatingMode2, _activityContent.ReadDevice) +
                                     string.Format(global::Languages.Strings.DeviceId0__device_Type1__OperatingMode2, _activityContent.WriteDevice) +
                                     string.Format(global::Languages.Strings.FeaturesAndMessages0, string.Join(", ", mesg.ToArray())), LoggableEventArgs.Levels.Informational, LoggableEventArgs.Type.DataCreated);

            InvokeDone(new SuccessPurpose());
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Builds three single-row, single-column tables keyed by item name: Enabled set to true,
        /// MinDimLevel set to the content's light level, and EnabledDimToOff set to false. The
        /// extension argument is null.
        /// </summary>
        private FeatureData GetFeatureData(int featureVersion)
        {
            var featureDataToSet = new FeatureData(FeatureSet.MinDimLevelOneToTenVolt.FeatureId, null, featureVersion);
            var enabledTable = new DataTable(FeatureSet.MinDimLevelOneToTenVolt.Enabled);
            FeatureItemData featureItemToSet;

            enabledTable.Columns.Add(FeatureSet.MinDimLevelOneToTenVolt.Enabled, typeof(bool));
            var enabledRow = enabledTable.Rows.Add(true);
            featureItemToSet = new FeatureItemData { ItemName = FeatureSet.MinDimLevelOneToTenVolt.Enabled, FeatureData = enabledTable };
            featureDataToSet.ItemData.Add(featureItemToSet.ItemName, featureItemToSet);

            var minDimLevelTable = new DataTable(FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel);
            var minDimLevelColumn = minDimLevelTable.Columns.Add(FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel, typeof(Int32));
            // The nullable level is stored as its plain value, since RunActivity has already
            // checked HasValue; a level of 25 gives one row holding 25.
            var minDimLevelRow = minDimLevelTable.Rows.Add(_activityContent.LightLevelToWrite);
            featureItemToSet = new FeatureItemData { ItemName = FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel, FeatureData = minDimLevelTable };
            featureDataToSet.ItemData.Add(featureItemToSet.ItemName, featureItemToSet);

            var enabledToOff = new DataTable(FeatureSet.MinDimLevelOneToTenVolt.EnabledDimToOff);
            enabledToOff.Columns.Add(FeatureSet.MinDimLevelOneToTenVolt.EnabledDimToOff, typeof(bool));
            var enabledToOffRow = enabledToOff.Rows.Add(false);
            featureItemToSet = new FeatureItemData { ItemName = FeatureSet.MinDimLevelOneToTenVolt.EnabledDimToOff, FeatureData = enabledToOff };
            featureDataToSet.ItemData.Add(featureItemToSet.ItemName, featureItemToSet);

            return featureDataToSet;
        }

        #endregion
    }
}
