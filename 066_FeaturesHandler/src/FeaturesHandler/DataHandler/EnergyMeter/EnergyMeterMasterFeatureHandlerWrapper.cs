/*
 * Adapts a master feature handler to the energy meter data handler interface. Read and Reset each
 * set the selected device's access level, pass null handlers to SetDataHandlerFacadeEvents for
 * every feature info, subscribe a completion handler to the master handler's ActionDone and then
 * start handling of all feature infos. When the master handler finishes, the matching completion
 * handler unsubscribes itself and removes the per-feature event hookups. It then rebuilds
 * EnergyMeterViewModel from the first feature info's view model and raises this class's ActionDone
 * with the combined success and messages. Reset first copies the current EnergyMeterViewModel into
 * that feature view model, so the values it holds are the ones the reset works on.
 */
using System;
using System.Linq;

using FeaturesHandler.MasterFeatureHandler;

using FeaturesHandler.ViewModel;

using FeatureGenerics;

using FeatureGenerics.ViewModel;
using CommLayerInterface;
using FeatureEmergency;

using DeviceLayerInterface;
using Utility;

namespace FeaturesHandler.DataHandler.EnergyMeter
{
    public class EnergyMeterMasterFeatureHandlerWrapper : IEnergyMeterDataHandler
    {
        /// <summary>
        /// Applied by SetAccessLevel before every Read and Reset starts feature handling.
        /// </summary>
        const int AFTERSALE_ACCESS_LEVEL = 2;

        readonly IMasterFeatureHandler _masterFeatureHandler;
        readonly IDeviceLayer _deviceLayer;

        public EnergyMeterMasterFeatureHandlerWrapper(IMasterFeatureHandler masterFeatureHandler, IDeviceLayer deviceLayer)
        {
            _masterFeatureHandler = masterFeatureHandler;
            _deviceLayer = deviceLayer;
        }

        public event EventHandler<ResultEventArgs> ActionDone;

        public EnergyMeterViewModel EnergyMeterViewModel { get; private set; }

        public int ScriptVersion { get; set; }

        public void Read()
        {
            SetAccessLevel();

            foreach (IFeatureInfo featureInfo in _masterFeatureHandler.FeatureInfos)
                _masterFeatureHandler.SetDataHandlerFacadeEvents(featureInfo, null, null);

            //After all handling of features events must be done, we can execute the events
            _masterFeatureHandler.ActionDone += ReadFeatureHandlersActionDone;

            // Returns before completion; the result arrives through ReadFeatureHandlersActionDone
            // via the ActionDone subscription added just above.
            _masterFeatureHandler.HandleFeatureInfos(ReadWriteStatus.Read, false, false);
        }

        public void Reset()
        {
            SetAccessLevel();

            // Only the first view model is cast, so an empty list or a null first view model gives
            // null. A first view model of another type makes Cast throw InvalidCastException.
            EnergyMeterViewModel oldEnergyMeterViewModel = _masterFeatureHandler.FeatureInfos
                .Select(info => info.ViewModel)
                .Cast <EnergyMeterViewModel>()
                .FirstOrDefault();
            
            if (oldEnergyMeterViewModel != null) //in case the energymeter is below dl.
                oldEnergyMeterViewModel.Copy(EnergyMeterViewModel);

            //Remove handling of features events if not done yet
            foreach (IFeatureInfo featureInfo in _masterFeatureHandler.FeatureInfos)
                _masterFeatureHandler.SetDataHandlerFacadeEvents(featureInfo, null, null);

            //After all handling of features events must be done, we can execute the events
            _masterFeatureHandler.ActionDone += ResetFeatureHandlersActionDone;

            // Completion is reported through ResetFeatureHandlersActionDone, which reads the
            // updated feature view model back.
            _masterFeatureHandler.HandleFeatureInfos(ReadWriteStatus.Reset, false, false);
        }

        void ReadFeatureHandlersActionDone(object sender, MasterFeatureHandlerResultEventArgs e)
        {
            // Unsubscribing first means a single Read triggers this handler only once, even if the
            // master handler raises ActionDone again later.
            _masterFeatureHandler.ActionDone -= ReadFeatureHandlersActionDone;

            foreach (IFeatureInfo featureInfo in _masterFeatureHandler.FeatureInfos)
                _masterFeatureHandler.RemoveDataHandlerFacadeEvents(featureInfo, null, null);

            // Built fresh each time, so the property never shares an instance with the master
            // handler's feature view model.
            EnergyMeterViewModel energyMeterViewModel = new EnergyMeterViewModel(Utility.FeatureSet.EnergyMeter.FeatureId, Utility.FeatureSet.EnergyMeter.LongName, (int)FeatureGenerics.CommunicationAction.Read, null);

            EnergyMeterViewModel oldEnergyMeterViewModel = _masterFeatureHandler.FeatureInfos
                .Select(info => info.ViewModel)
                .Cast<EnergyMeterViewModel>()
                .FirstOrDefault();
            if (oldEnergyMeterViewModel != null) //in case the energymeter is below dl.
            {
                energyMeterViewModel.Copy(oldEnergyMeterViewModel);

                // Assigned explicitly in addition to Copy.
                energyMeterViewModel.AutoResetEnergy = oldEnergyMeterViewModel.AutoResetEnergy;
            }
            this.EnergyMeterViewModel = energyMeterViewModel;

            // Success only if every result succeeded; for example Success plus Fail gives Fail. An
            // empty result list gives Success, because All is true on no elements.
            Success success = e.ResultEventArgs.All(arg => arg.Success == FeatureGenerics.Success.Success) ? FeatureGenerics.Success.Success : Success.Fail;
            // Duplicate messages collapse, so messages "A", "A", "B" become "A" and "B" on
            // separate lines.
            string errorMessages = string.Join(Environment.NewLine, e.ResultEventArgs.Select(arg => arg.Message).Distinct().ToArray());
            OnActionDoneOnRead(success, errorMessages);

        }

        /// <summary>
        /// Mirrors ReadFeatureHandlersActionDone but reports the Reset action, and its source view
        /// model already holds the values Reset copied in.
        /// </summary>
        void ResetFeatureHandlersActionDone(object sender, MasterFeatureHandlerResultEventArgs e)
        {
            _masterFeatureHandler.ActionDone -= ResetFeatureHandlersActionDone;

            foreach (IFeatureInfo featureInfo in _masterFeatureHandler.FeatureInfos)
                _masterFeatureHandler.RemoveDataHandlerFacadeEvents(featureInfo, null, null);

            // Tagged with the Read action here too; only the raised event distinguishes a reset.
            EnergyMeterViewModel energyMeterViewModel = new EnergyMeterViewModel(Utility.FeatureSet.EnergyMeter.FeatureId, Utility.FeatureSet.EnergyMeter.LongName, (int)FeatureGenerics.CommunicationAction.Read, null);

            EnergyMeterViewModel newEnergyMeterViewModel = _masterFeatureHandler.FeatureInfos
                .Select(info => info.ViewModel)
                .Cast<EnergyMeterViewModel>()
                .FirstOrDefault();

            if (newEnergyMeterViewModel != null) //in case the energymeter is below dl.
            {
                energyMeterViewModel.Copy(newEnergyMeterViewModel);

                energyMeterViewModel.AutoResetEnergy = newEnergyMeterViewModel.AutoResetEnergy;
            }
            this.EnergyMeterViewModel = energyMeterViewModel;

            Success success = e.ResultEventArgs.All(arg => arg.Success == FeatureGenerics.Success.Success) ? FeatureGenerics.Success.Success : Success.Fail;
            string errorMessages = string.Join(Environment.NewLine, e.ResultEventArgs.Select(arg => arg.Message).Distinct().ToArray());
            OnActionDoneOnReset(success, errorMessages);
        }

        void OnActionDoneOnRead(FeatureGenerics.Success success, string message)
        {
            // With no subscribers the result is dropped, but EnergyMeterViewModel has already been
            // updated by the caller.
            if (this.ActionDone == null)
                return;

            this.ActionDone(this, new ResultEventArgs(FeatureSet.EnergyMeter.FeatureId, success, message, FeatureGenerics.CommunicationAction.Read));
        }

        void OnActionDoneOnReset(FeatureGenerics.Success success, string message)
        {
            if (this.ActionDone == null)
                return;

            this.ActionDone(this, new ResultEventArgs(FeatureSet.EnergyMeter.FeatureId, success, message, FeatureGenerics.CommunicationAction.Reset));
        }

        void SetAccessLevel()
        {
            IDevice selectedDevice = this._deviceLayer.SelectedDevice;
            // Without a selected device the access level is left as is, and Read or Reset still
            // starts feature handling.
            if (selectedDevice == null)
                return;

            selectedDevice.SetAccessLevel(AFTERSALE_ACCESS_LEVEL);
        }
    }
}
