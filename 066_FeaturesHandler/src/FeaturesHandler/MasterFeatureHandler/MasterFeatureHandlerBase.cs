/*
 * Runs the selected feature infos one at a time through a read, write, verify or reset step, and
 * moves to the next only after the current one's data handler reports completion.
 * HandleFeatureInfos sets up the run: it resets the results, stores the mode flags, suspends view
 * model events on every registered feature, builds the queue and starts the first entry.
 * Completion events reach CommunicationDone, which records the result and either starts the next
 * queued entry or, after the last one, notifies the view models, resumes events and raises
 * ActionDone. For a MasterViewModel feature, completion comes from each of its script handlers
 * instead, and a shared counter holds the run until all of them have reported.
 * SetDataHandlerFacadeEvents must be called for a feature before a run, or its completion never
 * advances the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeaturesHandler.DataHandler;
using FeaturesHandler.ViewModel;

namespace FeaturesHandler.MasterFeatureHandler
{
    public class MasterFeatureHandlerBase : IMasterFeatureHandler
    {
        /// <summary>
        /// Holds how many script handler completions are still expected; -1 means no combined
        /// feature is pending.
        /// </summary>
        private int _combinedFeaturesCounter = -1;

        /// <summary>
        /// Collects one entry per completed feature and is replaced at the start of every run; this
        /// same object is passed to ActionDone.
        /// </summary>
        private MasterFeatureHandlerResultEventArgs _results;

        /// <summary>
        /// Keeps the queue in processing order; CommunicationDone looks up the current entry here
        /// to find the one after it.
        /// </summary>
        protected LinkedList<IFeatureInfo> FeatureInfosToHandle { get; } = new LinkedList<IFeatureInfo>();

        public MasterFeatureHandlerBase()
        {
            FeatureInfos = new List<IFeatureInfo>();
        }

        public event EventHandler<MasterFeatureHandlerResultEventArgs> ActionDone;

        public List<IFeatureInfo> FeatureInfos { get; }

        protected IFeatureInfo CurrentFeatureInfoHandled { get; set; }

        protected ReadWriteStatus Status { get; private set; }

        protected bool RecoveryExecuting { get; private set; }

        protected bool WriteAndVerify { get; private set; }

        public void AddFeatureInfo(IFeatureInfo featureInfo)
        {
            if (featureInfo != null)
            {
                FeatureInfos.Add(featureInfo);
            }
        }

        public IFeatureInfo GetFeatureInfo(string featureId)
        {
            return FeatureInfos.Find(x => x.Feature.FeatureId == featureId);
        }

        public void SetDataHandlerFacadeEvents(IFeatureInfo featureInfo,
            EventHandler<HighLevelLoggingEventArgs> highLevelLoggingHandler = null,
            EventHandler<ResultEventArgs> errorMessageHandler = null)
        {
            // Unsubscribing first means repeated calls leave exactly one subscription of each
            // handler, because removing a handler that was never added does nothing.
            RemoveDataHandlerFacadeEvents(featureInfo, highLevelLoggingHandler, errorMessageHandler);
            // A master feature reports through its individual script handlers, so the facade's own
            // completion events are not used for it.
            if (featureInfo.ViewModel is MasterViewModel)
            {
                foreach (IScriptDataHandler scriptDataHandler in featureInfo.DataHandlerFacade.ScriptHandlers)
                {
                    scriptDataHandler.ReadDone += OnScriptHandlerReadDone;
                    scriptDataHandler.WriteDone += OnScriptHandlerWriteDone;
                }
            }
            else
            {
                featureInfo.DataHandlerFacade.ReadDone += CommunicationDone;
                featureInfo.DataHandlerFacade.WriteDone += CommunicationDone;
                featureInfo.DataHandlerFacade.VerifyDone += CommunicationDone;
            }

            featureInfo.DataHandlerFacade.HighLevelLogging += highLevelLoggingHandler;
            featureInfo.DataHandlerFacade.ErrorMessage += errorMessageHandler;
        }

        public void RemoveDataHandlerFacadeEvents(IFeatureInfo featureInfo,
            EventHandler<HighLevelLoggingEventArgs> highLevelLoggingHandler = null,
            EventHandler<ResultEventArgs> errorMessageHandler = null)
        {
            if (featureInfo.ViewModel is MasterViewModel)
            {
                foreach (IScriptDataHandler scriptDataHandler in featureInfo.DataHandlerFacade.ScriptHandlers)
                {
                    scriptDataHandler.ReadDone -= OnScriptHandlerReadDone;
                    scriptDataHandler.WriteDone -= OnScriptHandlerWriteDone;
                }
            }
            else
            {
                featureInfo.DataHandlerFacade.ReadDone -= CommunicationDone;
                featureInfo.DataHandlerFacade.WriteDone -= CommunicationDone;
                featureInfo.DataHandlerFacade.VerifyDone -= CommunicationDone;
            }

            featureInfo.DataHandlerFacade.HighLevelLogging -= highLevelLoggingHandler;
            featureInfo.DataHandlerFacade.ErrorMessage -= errorMessageHandler;
        }

        public void HandleFeatureInfos(ReadWriteStatus status, bool recoveryExecuting, bool writeAndVerify,
            bool ignoreWrittenFeatures = false, bool ignoreSoftwareOnlyFeatures = false)
        {
            // The results are reset before any operation starts, so completion events from this
            // run never land in the previous run's list.
            _results = new MasterFeatureHandlerResultEventArgs(new List<ResultEventArgs>());
            Status = status;
            RecoveryExecuting = recoveryExecuting;
            WriteAndVerify = writeAndVerify;
            FeatureInfosToHandle.Clear();
            foreach (IFeatureInfo featureInfo in FeatureInfos)
            {
                featureInfo.ViewModel.SuspendEvents();
            }

            foreach (IFeatureInfo value in GetFeatureInfosToHandle(ignoreWrittenFeatures, ignoreSoftwareOnlyFeatures))
            {
                FeatureInfosToHandle.AddLast(value);
            }

            // Only the first queued entry is checked; for example, a master with 3 sub view models
            // needs 3 script completions before the run continues.
            if (FeatureInfosToHandle.Count > 0 &&
                FeatureInfosToHandle.First.Value.ViewModel is MasterViewModel masterViewModel)
            {
                _combinedFeaturesCounter = masterViewModel.ViewModels.Count;
            }

            // With an empty queue, nothing is sent to any device, but ActionDone is still raised
            // with an empty result list, so callers always get a completion.
            LinkedListNode<IFeatureInfo> first = FeatureInfosToHandle.First;
            if (first != null)
            {
                HandleNextFeatureInfo(first);
                return;
            }

            InvokeViewModelChanges();
        }

        /// <summary>
        /// Counts a feature with no facade as able to read; an empty FeatureInfos list gives false.
        /// The four methods after this one follow the same rule.
        /// </summary>
        public bool CanRead()
        {
            return FeatureInfos.Any(delegate(IFeatureInfo f)
            {
                if (f.DataHandlerFacade == null)
                {
                    return true;
                }

                return f.DataHandlerFacade.CanRead;
            });
        }

        public bool CanWrite()
        {
            return FeatureInfos.Any(delegate(IFeatureInfo f)
            {
                if (f.DataHandlerFacade == null)
                {
                    return true;
                }

                return f.DataHandlerFacade.CanWrite;
            });
        }

        public bool CanReset()
        {
            return FeatureInfos.Any(delegate(IFeatureInfo f)
            {
                if (f.DataHandlerFacade == null)
                {
                    return true;
                }

                return f.DataHandlerFacade.CanReset;
            });
        }

        public bool CanLoad()
        {
            return FeatureInfos.Any(delegate(IFeatureInfo f)
            {
                if (f.DataHandlerFacade == null)
                {
                    return true;
                }

                return f.DataHandlerFacade.CanLoad;
            });
        }

        public bool CanSave()
        {
            return FeatureInfos.Any(delegate(IFeatureInfo f)
            {
                if (f.DataHandlerFacade == null)
                {
                    return true;
                }

                return f.DataHandlerFacade.CanSave;
            });
        }

        /// <summary>
        /// A feature is queued only when it is Selected; each ignore flag also drops features that
        /// are already written or are software only. For example, ignoreWrittenFeatures=true skips
        /// any feature whose IsWrittenToDevice is true.
        /// </summary>
        protected virtual IEnumerable<IFeatureInfo> GetFeatureInfosToHandle(bool ignoreWrittenFeatures = false,
            bool ignoreSoftwareOnlyFeatures = false)
        {
            return from f in FeatureInfos
                where (!ignoreWrittenFeatures || !f.IsWrittenToDevice) &&
                      (!ignoreSoftwareOnlyFeatures || !f.IsSoftwareOnlyFeature)
                where f.Selected
                select f;
        }

        /// <summary>
        /// The facade call started here reports back through the handlers wired in
        /// SetDataHandlerFacadeEvents. Any status not listed below starts no call.
        /// </summary>
        protected virtual void HandleNextFeatureInfo(LinkedListNode<IFeatureInfo> feature)
        {
            IFeatureInfo featureInfo = feature.Value;
            CurrentFeatureInfoHandled = featureInfo;
            IFeatureDataHandlerFacade dataHandlerFacade = featureInfo.DataHandlerFacade;
            if (Status == ReadWriteStatus.Read)
            {
                dataHandlerFacade.Read();
            }
            else if (Status == ReadWriteStatus.Write || Status == ReadWriteStatus.WriteAll ||
                     Status == ReadWriteStatus.WriteNoVerify)
            {
                // WriteNoVerify always does a plain write; Write and WriteAll verify only when
                // WriteAndVerify or RecoveryExecuting is set.
                if (Status != ReadWriteStatus.WriteNoVerify && (WriteAndVerify || RecoveryExecuting))
                {
                    dataHandlerFacade.WriteAndVerify();
                }
                else
                {
                    dataHandlerFacade.Write();
                }
            }
            else if (Status == ReadWriteStatus.Verify)
            {
                dataHandlerFacade.Verify();
            }
            else if (Status == ReadWriteStatus.Reset)
            {
                dataHandlerFacade.Reset();
            }
        }

        protected virtual void InvokeViewModelChanges()
        {
            foreach (IFeatureInfo item in FeatureInfosToHandle)
            {
                // Each handled view model learns whether this was a read; the second argument is
                // always 0 here.
                item.ViewModel.InvokeViewModelChanged(Status == ReadWriteStatus.Read, 0);
            }

            InvokeActionDone();
        }

        protected void InvokeActionDone()
        {
            // Resumes events on every registered feature, not only the queued ones, which mirrors
            // the suspension in HandleFeatureInfos.
            foreach (IFeatureInfo featureInfo in FeatureInfos)
            {
                featureInfo.ViewModel.ResumeEvents();
            }

            // The handler is copied to a local before the null check, so the check and the call
            // use the same delegate.
            EventHandler<MasterFeatureHandlerResultEventArgs> actionDone = this.ActionDone;
            if (actionDone == null)
            {
                return;
            }

            actionDone(this, _results);
        }

        protected void CommunicationDone(object sender, ResultEventArgs e)
        {
            // Completion events that arrive before any feature has been started are ignored.
            if (CurrentFeatureInfoHandled == null)
            {
                return;
            }

            // Stores a copy of the event data, so later changes the sender makes to e do not alter
            // the stored result.
            _results.ResultEventArgs.Add(new ResultEventArgs(e.FeatureName, e.Success, e.Message,
                e.CommunicationAction));
            LinkedListNode<IFeatureInfo> node = FeatureInfosToHandle.Find(CurrentFeatureInfoHandled);
            LinkedListNode<IFeatureInfo> next;
            // The run ends when the current entry is the last one or is no longer in the queue.
            if (node == null || (next = node.Next) == null)
            {
                InvokeViewModelChanges();
                return;
            }

            HandleNextFeatureInfo(next);
        }

        private void OnScriptHandlerReadDone(object sender, ResultEventArgs e)
        {
            // Only events raised by a script handler count toward the combined total.
            IScriptDataHandler scriptDataHandler = sender as IScriptDataHandler;
            if (scriptDataHandler == null)
            {
                return;
            }

            // With a counter of 2, the first event leaves 1 and returns, and the second reaches 0
            // and continues.
            _combinedFeaturesCounter--;
            if (_combinedFeaturesCounter != 0)
            {
                return;
            }

            // The master view model is validated once, after all its script handlers have finished
            // reading.
            MasterViewModel masterViewModel = FeatureInfosToHandle?.First?.Value?.ViewModel as MasterViewModel;
            masterViewModel?.Validate();

            // Resetting to -1 before continuing keeps any stray later event from reaching 0 again.
            _combinedFeaturesCounter = -1;
            CommunicationDone(sender, e);
        }

        private void OnScriptHandlerWriteDone(object sender, ResultEventArgs e)
        {
            IScriptDataHandler scriptDataHandler = sender as IScriptDataHandler;
            if (scriptDataHandler == null)
            {
                return;
            }

            _combinedFeaturesCounter--;
            if (_combinedFeaturesCounter != 0)
            {
                return;
            }

            if (FeatureInfos.Count > 0)
            {
                // The combined write result is relabelled with the first registered feature's id,
                // which becomes null when that feature has no settings.
                e.FeatureName = FeatureInfos[0].FeatureSettings?.FeatureId;
            }

            _combinedFeaturesCounter = -1;
            CommunicationDone(sender, e);
        }
    }
}
