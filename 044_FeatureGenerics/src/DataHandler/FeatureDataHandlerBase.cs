/*
 * Base for handlers of one feature's data. It holds the feature's view model, id and read and
 * write nodes, and keeps status and result flags. It re-raises the events of an assigned script as
 * its own events and reports errors through ErrorMessage. The read, write and reset operations are
 * empty virtual methods for subclasses to fill. Subclasses run their read or write work through
 * ExecuteReadWriteFunction, which records the item name as pending first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommLayerInterface;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureGenerics.DataHandler
{
    public abstract class FeatureDataHandlerBase : IFeatureDataHandler
    {
        /// <summary>
        /// Filled by ExecuteReadWriteFunction under a lock on the list itself. This class only adds
        /// names and never removes them.
        /// </summary>
        public List<string> FeaturesPending { get; } = new List<string>();

        public string StatusMessage { get; set; } = string.Empty;

        public event EventHandler<ResultEventArgs> ErrorMessage;

        public event EventHandler<FeatureEventArgs> FeatureDataReceived;

        public event EventHandler<FeatureEventArgs> FeatureDataReset;

        public event EventHandler<FeatureEventArgs> FeatureDataWritten;

        public string FeatureId { get; }

        public string FeatureLongName { get; }

        public NetworkNode ReadNode { get; set; }

        public NetworkNode WriteNode { get; set; }

        public bool RecoverableErrorDetectedDuringRead { get; set; }

        public FeatureViewModel Model { get; }

        /// <summary>
        /// Computed again on each access, so callers get a fresh result rather than a stored list.
        /// </summary>
        public List<ushort> FeatureMemoryBanks => UsedMemoryBanks();

        public abstract void HandleFeatureDataReceived(string featureName);

        protected FeatureDataHandlerBase(FeatureViewModel viewModel, IFeatures feature)
        {
            Model = viewModel;
            // Validation happens in the constructor, before any subclass code can use the model.
            Model.Validate();

            // With a null feature, FeatureId and FeatureLongName stay null for good, since both
            // are get-only.
            if (feature != null)
            {
                FeatureId = feature.FeatureId;
                FeatureLongName = feature.LongName;
            }
        }

        private IFeatureScript _script;

        public IFeatureScript Script
        {
            get => _script;
            set
            {
                // Unsubscribing the old script first means a replaced script no longer reaches
                // this handler's events. Assigning the same script again leaves one subscription
                // per event, not two.
                if (_script != null)
                {
                    _script.FeatureReceived -= OnScriptFeatureReceived;
                    _script.FeatureReset -= OnScriptFeatureReset;
                    _script.FeatureWritten -= OnScriptFeatureWritten;
                }

                _script = value;
                // These lines forward the script's events to the handler's events as they stand
                // when raised, so subscribers added after assignment are reached too. The
                // value must not be null, since it is dereferenced here.
                _script.FeatureReceived += OnScriptFeatureReceived;
                _script.FeatureReset += OnScriptFeatureReset;
                _script.FeatureWritten += OnScriptFeatureWritten;
                // Called after the new script is wired up, so an override can rely on Script
                // already being set.
                SetAdditionalScriptRequirements();
            }
        }

        private void OnScriptFeatureReceived(object sender, FeatureEventArgs e)
        {
            // The sender passed on is the script's sender, not this handler.
            FeatureDataReceived?.Invoke(sender, e);
        }

        private void OnScriptFeatureReset(object sender, FeatureEventArgs e)
        {
            FeatureDataReset?.Invoke(sender, e);
        }

        private void OnScriptFeatureWritten(object sender, FeatureEventArgs e)
        {
            FeatureDataWritten?.Invoke(sender, e);
        }

        public ReadWriteStatus State { get; set; }

        public FeatureViewModel TempModel { get; set; }

        public bool ActionResult { get; set; }

        public bool ReadWriteResult { get; set; }

        public virtual void ReadEnabled()
        {
        }

        public virtual void ReadConfiguration()
        {
        }

        public virtual void WriteEnabled()
        {
        }

        public virtual void WriteConfiguration()
        {
        }

        public virtual void ResetConfiguration()
        {
        }

        public void SetActionResultStatus(bool result, string message)
        {
            ActionResult = result;
            StatusMessage = message;
        }

        public void InvokeErrorMessage(string message, string title = null)
        {
            // The id, CommunicationDeviceError and the Read action are fixed whatever the caller
            // was doing. A null or empty title falls back to Strings.ErrorMsgTitle.
            ErrorMessage?.Invoke(
                this,
                new ResultEventArgs(
                    FeatureId,
                    Success.CommunicationDeviceError,
                    message,
                    CommunicationAction.Read,
                    string.IsNullOrEmpty(title) ? Strings.ErrorMsgTitle : title));
        }

        /// <summary>
        /// The name is added before the function runs, so it is already pending while the function
        /// works. If the function throws, the name stays listed. The same name can be added more
        /// than once.
        /// </summary>
        protected void ExecuteReadWriteFunction(Action functionToExecute, string featureItemName)
        {
            lock (FeaturesPending)
            {
                FeaturesPending.Add(featureItemName);
            }

            // Runs outside the lock, so other threads can add names while this function works.
            functionToExecute();
        }

        /// <summary>
        /// One line per item of the data, with the item's values, for the details of an error.
        /// </summary>
        protected static string GetStringWithFeatureDataKeyValuePairs(FeatureData data)
        {
            // Example: item "A" whose table has rows [1, 2] and [3] gives "A: 1, 2, 3". If the
            // item's FeatureData is null, the line is just "A: ".
            return string.Join(Environment.NewLine, data.ItemData.Select(item => item.Key + ": " +
                string.Join(", ", item.Value.FeatureData?.Rows.Cast<DataRow>().SelectMany(row => row.ItemArray) ?? Enumerable.Empty<object>())));
        }

        /// <summary>
        /// One line per parameter of the model, with its value, for the details of an error.
        /// </summary>
        protected static string GetStringWithInstanceValuePairs(FeatureViewModel model)
        {
            // A null value gives a line with just "Key: ".
            return string.Join(Environment.NewLine, model.Parameters.Select(parameter => parameter.Key + ": " + parameter.Value));
        }

        protected virtual List<ushort> UsedMemoryBanks()
        {
            // Without a script, the feature reports no memory banks, as an empty list.
            if (Script != null)
            {
                return Script.UsedMemoryBanks();
            }

            return new List<ushort>();
        }

        /// <summary>
        /// Called by the Script setter after each assignment. It does nothing by default.
        /// </summary>
        protected virtual void SetAdditionalScriptRequirements()
        {
        }
    }
}
