using System;
using System.Collections.Generic;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeaturesHandler.DataHandler;
using NetworkLayout;

namespace Tests.FeaturesHandler
{
    /// <summary>
    /// What a feature's script data handler does once the licence has allowed an action: it
    /// starts the plug-in handler's reads, writes or reset, takes each answered item into the
    /// temporary model and reports when none is pending. The licence stand-in refuses every right,
    /// so the tests of the master feature handler and the facade begin here.
    /// </summary>
    public sealed class PastLicenceCheck : IScriptDataHandler
    {
        private readonly FeatureDataHandlerBase _handler;
        private bool _reading;
        private bool _starting;
        private bool _result;
        private CommunicationAction _action;

        public PastLicenceCheck(FeatureDataHandlerBase handler)
        {
            _handler = handler;
            handler.FeatureDataReceived += (s, e) => Done(e, true);
            handler.FeatureDataWritten += (s, e) => Done(e, false);
            handler.FeatureDataReset += (s, e) => Done(e, false);
        }

        public event EventHandler<ResultEventArgs> ReadDone;
        public event EventHandler<ResultEventArgs> WriteDone;
        public event EventHandler<HighLevelLoggingEventArgs> HighLevelLogging;
        public event EventHandler<ResultEventArgs> ErrorMessage;

        public string FeatureId => _handler.FeatureId;
        public string FeatureLongName => _handler.FeatureLongName;
        public NetworkNode ReadNode { get => _handler.ReadNode; set => _handler.ReadNode = value; }
        public NetworkNode WriteNode { get => _handler.WriteNode; set => _handler.WriteNode = value; }
        public IFeatureScript Script { get => _handler.Script; set => _handler.Script = value; }
        public FeatureViewModel Model => _handler.Model;
        public List<ushort> FeatureMemoryBanks => _handler.FeatureMemoryBanks;
        public bool RecoverableErrorDetectedDuringRead => false;

        public bool CanRead() => true;
        public bool CanWrite() => true;
        public bool CanReset() => true;
        public bool PrivilegesAllowSaving() => true;
        public bool PrivilegesAllowLoadingEnabled() => true;
        public bool PrivilegesAllowLoadingConfiguration() => true;
        public void SetActionResultStatus(bool result, string message) => _handler.SetActionResultStatus(result, message);

        public void Read()
        {
            _handler.TempModel = (FeatureViewModel)Model.Clone();
            Start(true, CommunicationAction.Read, _handler.ReadEnabled, _handler.ReadConfiguration);
        }

        public void Write() => Start(false, CommunicationAction.Write, _handler.WriteEnabled, _handler.WriteConfiguration);

        public void Reset() => Start(false, CommunicationAction.Reset, _handler.ResetConfiguration);

        private void Start(bool reading, CommunicationAction action, params Action[] jobs)
        {
            lock (_handler.FeaturesPending)
            {
                _reading = reading;
                _action = action;
                _result = true;
                _starting = true;
            }
            // No lock is held while queuing: replies come on the layer's thread.
            foreach (var job in jobs)
                job();
            bool done;
            lock (_handler.FeaturesPending)
            {
                _starting = false;
                done = _handler.FeaturesPending.Count == 0;
            }
            if (done)
                Finish();
        }

        private void Done(FeatureEventArgs e, bool received)
        {
            if (received)
                _handler.HandleFeatureDataReceived(e.FeatureName);
            bool done;
            lock (_handler.FeaturesPending)
            {
                _handler.FeaturesPending.Remove(e.FeatureName);
                _result &= e.Result;
                done = _handler.FeaturesPending.Count == 0 && !_starting;
            }
            // Reported outside the lock: the next action may start on this thread.
            if (done)
                Finish();
        }

        private void Finish()
        {
            if (_reading && _result)
                Model.Copy(_handler.TempModel);
            var args = new ResultEventArgs(FeatureId, _result ? Success.OK : Success.Error, string.Empty, _action);
            (_reading ? ReadDone : WriteDone)?.Invoke(this, args);
        }
    }
}
