/*
 * Adapts a master feature handler into a diagnostics data handler that reads several features and
 * reports them as one LED diagnostics view. ReadConfiguration hooks the facade events of each
 * feature, subscribes to ActionDone and starts the read. When the read finishes, OnActionDone
 * unhooks everything, merges and sorts the diagnostics values of all features, stores them in
 * DiagnosticsViewModel and raises ReadDone with the combined outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureDiagnostics;
using FeatureGenerics;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeaturesHandler.MasterFeatureHandler;
using CommLayerInterface;
using Utility;

namespace FeaturesHandler.DataHandler.Diagnostics
{
    public class DiagnosticsMasterFeatureHandlerWrapper : IDiagnosticsDataHandler
    {
        #region Fields

        private readonly IMasterFeatureHandler _masterFeatureHandler;

        #endregion

        public DiagnosticsMasterFeatureHandlerWrapper(IMasterFeatureHandler masterFeatureHandler)
        {
            _masterFeatureHandler = masterFeatureHandler;
        }

        #region Implementation of IDiagnosticsDataHandler

        public event EventHandler<ResultEventArgs> ReadDone;

        public DiagnosticsViewModel DiagnosticsViewModel { get; private set; }

        public int ScriptVersion { get; private set; }

        public void ReadConfiguration()
        {
            foreach (var info in _masterFeatureHandler.FeatureInfos)
            {
                if (info == null)
                    continue;

                // Null entries are skipped here only, while OnActionDone goes over every entry.
                _masterFeatureHandler.SetDataHandlerFacadeEvents(info);
            }
            // The subscription is made again on each call and removed on completion, so each read
            // gets one completion callback.
            _masterFeatureHandler.ActionDone += OnActionDone;

            _masterFeatureHandler.HandleFeatureInfos(ReadWriteStatus.Read, false, false);
        }

        #endregion
        
        /// <summary>
        /// Gets data, removes handlers, raises event when done
        /// </summary>
        private void OnActionDone(object sender, MasterFeatureHandlerResultEventArgs e)
        {
            // Unsubscribing first keeps later ActionDone events from rerunning this merge.
            _masterFeatureHandler.ActionDone -= OnActionDone;

            foreach (var info in _masterFeatureHandler.FeatureInfos)
            {
               _masterFeatureHandler.RemoveDataHandlerFacadeEvents(info);
            }

            // Cast throws if any feature's view model is not a DiagnosticsViewModel.
            var diagnosticsVms = _masterFeatureHandler.FeatureInfos.Select(info => info.ViewModel).Cast<DiagnosticsViewModel>().ToList();
            var diagnosticsViewModel = new DiagnosticsViewModel(Utility.FeatureSet.DiagnosticsLed.FeatureId, Utility.FeatureSet.DiagnosticsLed.LongName, 1);
            diagnosticsViewModel.Values = OrderDiagnosticsValues(diagnosticsVms.SelectMany(vm => vm.Values).ToList());
            DiagnosticsViewModel = diagnosticsViewModel;
            
            // The read counts as successful only when all results are. An empty result list also
            // counts as successful, because All returns true for no elements.
            var success = e.ResultEventArgs.All(arg => arg.Success == Success.Successful)
                ? Success.Successful
                : Success.Failed;
            // Messages are deduplicated before joining. For example, "a", "a", "b" become "a" and
            // "b" with one delimiter between them.
            var message = string.Join(Constants.Delimiter.Comma, e.ResultEventArgs.Select(arg => arg.Message).Distinct().ToArray());
            RaiseReadingDone(success, message);
        }

        private IList<DiagnosticsValue> OrderDiagnosticsValues(IEnumerable<DiagnosticsValue> values)
        {
            var listToOrder = values.ToList();
            // OrderBy is stable, so values with the same display name keep their merged order.
            return listToOrder.OrderBy(value => value.DisplayName).ToList();
        }

        private void RaiseReadingDone(Success success, string message)
        {
            // The delegate is copied to a local so that an unsubscribe between the null check and
            // the call cannot null it.
            var handler = ReadDone;
            if (handler == null)
                return;

            handler(this, new ResultEventArgs(Utility.FeatureSet.DiagnosticsLed.FeatureId, success, message, CommunicationAction.Read));
        }
    }
}
