/*
 * Runs three asynchronous traceability operations over a local connection and reports each outcome
 * through its own event with a success flag. Starting a session writes through the feature script
 * and raises SessionStarted. Reading the log processes a node and raises TraceabilityLogRead.
 * Verifying a session finds a record by time stamp, reads it and compares it with the expected
 * data before raising SessionDataVerified. Each step attaches a handler just before its call, and
 * the handler detaches itself when it fires.
 */
using System;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using FeaturesHandler.Scripts.Traceability;
using FileHandler;
using Languages;
using NetworkLayout;
using Utility;


namespace FeaturesHandler
{
    public class TraceabilityFacade
    {
        public event EventHandler<TraceabilityEventArgs> SessionStarted;
        public event EventHandler<TraceabilityEventArgs> TraceabilityLogRead;
        public event EventHandler<TraceabilityEventArgs> SessionDataVerified;

        private readonly TraceableFeatureScript _traceabilityScript;
        private readonly TraceabilityScriptBase _traceabilityVerification;

        private NetworkNode _node;
        private TraceabilityRecordData _writtenRecordData;

        /// <summary>
        /// Only the local communication type is accepted; any other type raises ArgumentException
        /// with that type in the message.
        /// </summary>
        public TraceabilityFacade(ICommunicationManager commManager)
        {
            switch (commManager.CurrentCommType)
            {
                case CommType.Local:
                    _traceabilityScript = new TraceabilityHandler(commManager);
                    _traceabilityVerification = new TraceabilityScript(commManager);
                    break;
                default:
                    throw new ArgumentException(string.Format(Strings.ResourceText20, commManager.CurrentCommType));
            }
        }

        /// <summary>
        /// Reads through to the feature script on each access; nothing is cached here.
        /// </summary>
        public TraceabilityData TraceabilityData
        {
            get { return _traceabilityScript.Traceability; }
        }

        public void StartSession(int programmerType, int interfaceType, long userId, SimpleVersion programmerVersion, int timeStamp, NetworkNode node)
        {
            _traceabilityScript.FeatureWritten += OnSessionWritten;
            _traceabilityScript.WriteTraceability(programmerType, interfaceType, userId, programmerVersion, timeStamp, node);
        }

        public void VerifySession(int programmerType, int interfaceType, long userId, SimpleVersion programmerVersion, int timeStamp, NetworkNode node, bool reversedSearch)
        {
            // Expected record built from the inputs; the time stamp is left out because it is used
            // only to locate the record.
            _writtenRecordData = new TraceabilityRecordData
            {
                ProgrammerId = programmerType,
                InterfaceId = interfaceType,
                UserId = userId,
                ProgrammerVersionMajor = programmerVersion.Major,
                ProgrammerVersionMinor = programmerVersion.Minor,
                ProgrammerVersionMicro = programmerVersion.Micro,
                ProgrammerVersionUpdate = programmerVersion.Update,
            };

            // Kept for the later ReadRecord call, which runs from an event handler without the
            // original arguments.
            _node = node;

            // Subscribed before FindRecord so that a completion raised during the call is not
            // missed.
            _traceabilityVerification.FeatureReceived += OnTraceabilityLogRead;
            _traceabilityVerification.FindRecord(timeStamp, reversedSearch, _node);
        }

        public void ReadTraceabilityLog(NetworkNode node)
        {
            _traceabilityScript.FeatureReceived += OnSessionRead;
            _traceabilityScript.ProcessNode(node);
        }

        /// <summary>
        /// Completion of ReadTraceabilityLog; the result flag goes to the bool overload, which
        /// raises TraceabilityLogRead.
        /// </summary>
        private void OnSessionRead(object sender, FeatureEventArgs featureEventArgs)
        {
            _traceabilityScript.FeatureReceived -= OnSessionRead;
            OnTraceabilityLogRead(featureEventArgs.Result);
        }

        /// <summary>
        /// The one-argument OnSessionRead call resolves to the bool overload, which raises
        /// SessionStarted.
        /// </summary>
        private void OnSessionWritten(object sender, FeatureEventArgs featureEventArgs)
        {
            _traceabilityScript.FeatureWritten -= OnSessionWritten;
            OnSessionRead(featureEventArgs.Result);
        }

        /// <summary>
        /// After FindRecord, an index of -1 or null means no matching record and reports failure;
        /// any other index moves on to reading that record.
        /// </summary>
        private void OnTraceabilityLogRead(object sender, FeatureEventArgs featureEventArgs)
        {
            _traceabilityVerification.FeatureReceived -= OnTraceabilityLogRead;

            switch (_traceabilityVerification.DeterminedRecordIndex)
            {
                case -1:
                    OnSessionDataVerified(false);
                    break;
                case null:
                    OnSessionDataVerified(false);
                    break;
                default:
                    VerifyReadSession();
                    break;
            }
        }

        /// <summary>
        /// Only reached with a non-null index, so reading Value does not throw here.
        /// </summary>
        private void VerifyReadSession()
        {
            _traceabilityVerification.FeatureReceived += OnSessionVerified;
            _traceabilityVerification.ReadRecord(_traceabilityVerification.DeterminedRecordIndex.Value, _node);
        }

        /// <summary>
        /// Success depends on Equals between the record just read and the expected one built in
        /// VerifySession.
        /// </summary>
        private void OnSessionVerified(object sender, FeatureEventArgs featureEventArgs)
        {
            _traceabilityVerification.FeatureReceived -= OnSessionVerified;

            var verificationData = _traceabilityVerification.RecordData;
            if (verificationData.Equals(_writtenRecordData))
                OnSessionDataVerified(true);
            else
                OnSessionDataVerified(false);
        }

        /// <summary>
        /// Each raiser copies the event delegate to a local, so a handler removed after the null
        /// check cannot lead to a null call.
        /// </summary>
        private void OnSessionRead(bool success)
        {
            var eventHandler = SessionStarted;
            if (eventHandler == null) return;

            eventHandler(this, new TraceabilityEventArgs(success));
        }

        private void OnTraceabilityLogRead(bool success)
        {
            var eventHandler = TraceabilityLogRead;
            if (eventHandler == null) return;

            eventHandler(this, new TraceabilityEventArgs(success));
        }

        private void OnSessionDataVerified(bool success)
        {
            var eventHandler = SessionDataVerified;
            if (eventHandler == null) return;

            eventHandler(this, new TraceabilityEventArgs(success));
        }
    }
}
