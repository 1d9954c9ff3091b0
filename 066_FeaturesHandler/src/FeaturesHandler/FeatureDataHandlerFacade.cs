/*
 * Coordinates one or more script data handlers and file data handlers for a feature, exposing them
 * as a single read, write, reset and verify facade whose results come back through events. Each
 * operation first sets a private state, then starts every script handler, or raises a failure
 * event naming the handlers that cannot run. The handlers' completion events come back through
 * OnScriptReadDone and OnScriptWriteDone, which use that state to decide whether to forward the
 * result or go on with verification. Save and load permission is checked against device privileges
 * for the features mapped when the facade is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeaturesHandler.DataHandler;

namespace FeaturesHandler
{
    public partial class FeatureDataHandlerFacade : IFeatureDataHandlerFacade
    {
        /// <summary>
        /// Asked for each mapped privilege feature and each kind of action by the Is...Allowed
        /// helpers.
        /// </summary>
        private readonly DevicePrivileges _privileges;
        private readonly string _featureId;
        /// <summary>
        /// Set at the start of each public operation and read by the completion handlers, so it
        /// must be assigned before any handler is started.
        /// </summary>
        private FacadeState _state;

        private readonly List<IScriptDataHandler> _scriptHandlers = new List<IScriptDataHandler>();
        private readonly List<IFileDataHandler> _fileHandlers = new List<IFileDataHandler>();
        /// <summary>
        /// Holds one entry per script handler when there are several, otherwise one entry for the
        /// facade's own feature id; duplicates are kept.
        /// </summary>
        private readonly List<Feature2> _privilegesFeatures = new List<Feature2>();
        /// <summary>
        /// Snapshots of the handlers' models taken just before a write or verify, in the same order
        /// as the script handlers.
        /// </summary>
        private readonly List<FeatureViewModel> _writtenViewModels = new List<FeatureViewModel>();

        /// <summary>
        /// Wraps the single handlers in one-element lists, so the one-handler branch of the main
        /// constructor applies.
        /// </summary>
        internal FeatureDataHandlerFacade(string featureId, IScriptDataHandler scriptHandler, IFileDataHandler fileHandler, DevicePrivileges privileges)
            : this(featureId, new List<IScriptDataHandler> { scriptHandler }, new List<IFileDataHandler> { fileHandler }, privileges)
        {
        }

        internal FeatureDataHandlerFacade(string featureId, IEnumerable<IScriptDataHandler> scriptHandlers, IEnumerable<IFileDataHandler> fileHandlers, DevicePrivileges privileges)
        {
            _featureId = featureId;
            // Reuses the sequence if it is already an array, so it is enumerated once for both
            // AddRange and the Length check.
            var handlers = scriptHandlers as IScriptDataHandler[] ?? scriptHandlers.ToArray();
            _scriptHandlers.AddRange(handlers);
            _fileHandlers.AddRange(fileHandlers);
            _privileges = privileges;

            // With several handlers each one's own feature is checked for privileges; with one or
            // zero handlers only the facade's feature id is mapped.
            if (handlers.Length > 1)
            {
                foreach (var handler in handlers)
                {
                    // Throws InvalidOperationException if any handler's feature id has no
                    // privilege mapping, so the facade is never built with a partial privilege
                    // list.
                    AddPrivilegesFeature(handler.FeatureId);
                }
            }
            else
            {
                AddPrivilegesFeature(_featureId);
            }

            // Handler events are routed through the facade so the state machine can decide what
            // the caller sees.
            foreach (var handler in _scriptHandlers)
            {
                handler.ReadDone += OnScriptReadDone;
                handler.WriteDone += OnScriptWriteDone;
                handler.HighLevelLogging += OnScriptHighLevelLogging;
                handler.ErrorMessage += OnScriptErrorMessage;
            }

            _state = FacadeState.Other;
        }

        public event EventHandler<ResultEventArgs> ReadDone;

        public event EventHandler<ResultEventArgs> WriteDone;

        public event EventHandler<ResultEventArgs> VerifyDone;

        public event EventHandler<HighLevelLoggingEventArgs> HighLevelLogging;

        public event EventHandler<ResultEventArgs> ErrorMessage;

        /// <summary>
        /// False when there are no script handlers; otherwise every handler must be readable, since
        /// a read runs all of them or none.
        /// </summary>
        public bool CanRead
        {
            get
            {
                if (_scriptHandlers.Count != 0)
                {
                    return _scriptHandlers.All(scriptHandler => scriptHandler.CanRead());
                }
                return false;
            }
        }

        public bool CanWrite
        {
            get
            {
                if (_scriptHandlers.Count != 0)
                {
                    return _scriptHandlers.All(scriptHandler => scriptHandler.CanWrite());
                }
                return false;
            }
        }

        /// <summary>
        /// Depends only on device privileges, not on the script handlers.
        /// </summary>
        public bool CanSave
        {
            get { return HasSavePrivilege(); }
        }

        public bool CanLoad
        {
            get { return HasLoadPrivilege(); }
        }

        public bool CanReset
        {
            get
            {
                if (_scriptHandlers.Count != 0)
                {
                    return _scriptHandlers.All(scriptHandler => scriptHandler.CanReset());
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the internal list itself, so changes made by the caller affect this facade.
        /// </summary>
        public List<IScriptDataHandler> ScriptHandlers
        {
            get { return _scriptHandlers; }
        }

        public void Read()
        {
            _state = FacadeState.Other;
            ReadScripts();
        }

        public void Write()
        {
            _state = FacadeState.Other;
            StoreWrittenViewModels();
            WriteScripts();
        }

        public void Reset()
        {
            _state = FacadeState.Other;
            ResetScripts();
        }

        /// <summary>
        /// Starts the chain write, then read back, then compare; each step is driven by a handler
        /// event that sees the state set here.
        /// </summary>
        public void WriteAndVerify()
        {
            _state = FacadeState.WritingBeforeVerify;
            StoreWrittenViewModels();
            WriteScripts();
        }

        /// <summary>
        /// Snapshots the current models first so that the values read back can be compared with
        /// them.
        /// </summary>
        public void Verify()
        {
            _state = FacadeState.Other;
            StoreWrittenViewModels();
            ReadForVerify();
        }

        public bool IsDataValidForSaving()
        {
            // Returns true when there are no file handlers, since All on an empty list is true.
            return _fileHandlers.All(fileHandler => fileHandler.IsDataValidForSaving());
        }

        private void StoreWrittenViewModels()
        {
            _writtenViewModels.Clear();
            foreach (var scriptHandler in _scriptHandlers)
            {
                // The cast throws InvalidCastException if a model's Clone returns something other
                // than a FeatureViewModel.
                _writtenViewModels.Add((FeatureViewModel)scriptHandler.Model.Clone());
            }
        }

        private void AddPrivilegesFeature(string featureId)
        {
            // A null result means the feature id has no privilege mapping.
            Feature2? privilegesFeature = FeatureCodeMapper.MapFeatureCode(featureId);
            if (!privilegesFeature.HasValue)
            {
                throw new InvalidOperationException(DataHandlerStrings.LocalizedText09);
            }
            _privilegesFeatures.Add(privilegesFeature.Value);
        }

        private void WriteScripts()
        {
            // All or nothing: if any handler cannot write, none are started and a single failure
            // is reported instead.
            if (CanWrite)
            {
                foreach (var scriptHandler in _scriptHandlers)
                {
                    scriptHandler.Write();
                }
                return;
            }

            var resultEventArgs = new ResultEventArgs();
            // Tags the failure as WriteAndVerify when it occurs in the write step of
            // WriteAndVerify, otherwise as a plain Write.
            resultEventArgs.CommunicationAction = _state == FacadeState.WritingBeforeVerify
                ? CommunicationAction.WriteAndVerify
                : CommunicationAction.Write;
            resultEventArgs.FeatureName = _featureId;
            resultEventArgs.Success = Success.Failed;
            resultEventArgs.Message = string.Format(DataHandlerStrings.LocalizedText14, GetNotWritableFeatureNames());
            OnWriteDone(resultEventArgs);
        }

        private void ReadForVerify()
        {
            // Set before the handlers start so that their ReadDone events are treated as
            // verification reads.
            _state = FacadeState.ReadingBeforeVerify;
            if (CanRead)
            {
                foreach (var scriptHandler in _scriptHandlers)
                {
                    scriptHandler.Read();
                }
                return;
            }

            var resultEventArgs = new ResultEventArgs();
            resultEventArgs.FeatureName = _featureId;
            resultEventArgs.Message = string.Format(DataHandlerStrings.LocalizedText13, GetNotReadableFeatureNames());
            resultEventArgs.Success = Success.Failed;
            // Reported as a Verify action through ReadDone, unlike a failing verify read inside
            // WriteAndVerify, which goes through WriteDone.
            resultEventArgs.CommunicationAction = CommunicationAction.Verify;
            OnReadDone(resultEventArgs);
        }

        private void ReadScripts()
        {
            if (CanRead)
            {
                foreach (var scriptHandler in _scriptHandlers)
                {
                    scriptHandler.Read();
                }
                return;
            }

            var resultEventArgs = new ResultEventArgs();
            resultEventArgs.FeatureName = _featureId;
            // When this read is the read-back step of WriteAndVerify, the failure uses the verify
            // message and is reported as a write result.
            string format = _state == FacadeState.ReadingBeforeVerifyAfterWriting
                ? DataHandlerStrings.LocalizedText13
                : DataHandlerStrings.LocalizedText11;
            resultEventArgs.Message = string.Format(format, GetNotReadableFeatureNames());
            resultEventArgs.Success = Success.Failed;
            if (_state != FacadeState.ReadingBeforeVerifyAfterWriting)
            {
                resultEventArgs.CommunicationAction = CommunicationAction.Read;
                OnReadDone(resultEventArgs);
                return;
            }
            resultEventArgs.CommunicationAction = CommunicationAction.VerifyAfterWrite;
            OnWriteDone(resultEventArgs);
        }

        private void ResetScripts()
        {
            if (CanReset)
            {
                foreach (var scriptHandler in _scriptHandlers)
                {
                    scriptHandler.Reset();
                }
                return;
            }

            // A reset that cannot run is reported through WriteDone with the WriteAndVerify
            // action.
            var resultEventArgs = new ResultEventArgs();
            resultEventArgs.FeatureName = _featureId;
            resultEventArgs.Success = Success.Failed;
            resultEventArgs.CommunicationAction = CommunicationAction.WriteAndVerify;
            resultEventArgs.Message = string.Format(DataHandlerStrings.LocalizedText12, GetNotResettableFeatureNames());
            OnWriteDone(resultEventArgs);
        }

        private string GetNotWritableFeatureNames()
        {
            // The separator is looked up by its resource id; the string itself is not known here.
            string separator = StringResolver.GetString(14569);
            // With handlers A (writable), B and C (not writable), the result is B's and C's long
            // names joined by the separator.
            List<IScriptDataHandler> handlers = _scriptHandlers.FindAll(scriptHandler => !scriptHandler.CanWrite());
            return string.Join(separator, handlers.Select(handler => handler.FeatureLongName).ToArray());
        }

        private string GetNotReadableFeatureNames()
        {
            string separator = StringResolver.GetString(14569);
            List<IScriptDataHandler> handlers = _scriptHandlers.FindAll(scriptHandler => !scriptHandler.CanRead());
            return string.Join(separator, handlers.Select(handler => handler.FeatureLongName).ToArray());
        }

        private string GetNotResettableFeatureNames()
        {
            string separator = StringResolver.GetString(14569);
            List<IScriptDataHandler> handlers = _scriptHandlers.FindAll(scriptHandler => !scriptHandler.CanReset());
            return string.Join(separator, handlers.Select(handler => handler.FeatureLongName).ToArray());
        }

        /// <summary>
        /// Moves from the write step to the read-back step; a result that is not Passed or Warning
        /// clears the state and is returned to the caller as a write result.
        /// </summary>
        private void ReadAfterWrite(ResultEventArgs resultEventArgs)
        {
            _state = FacadeState.ReadingBeforeVerifyAfterWriting;
            if (resultEventArgs.Success == Success.Passed || resultEventArgs.Success == Success.Warning)
            {
                ReadScripts();
                return;
            }
            _state = FacadeState.Other;
            OnWriteDone(resultEventArgs);
        }

        private void OnScriptReadDone(object sender, ResultEventArgs resultEventArgs)
        {
            // Outside the two verification states a handler's read result is forwarded unchanged
            // as ReadDone.
            if (_state != FacadeState.ReadingBeforeVerifyAfterWriting && _state != FacadeState.ReadingBeforeVerify)
            {
                OnReadDone(resultEventArgs);
                return;
            }

            // Rewrites the handler's own event args so the caller can tell a standalone verify
            // from the read-back after a write.
            resultEventArgs.CommunicationAction = _state != FacadeState.ReadingBeforeVerifyAfterWriting
                ? CommunicationAction.Verify
                : CommunicationAction.VerifyAfterWrite;

            if (resultEventArgs.Success == Success.Passed || resultEventArgs.Success == Success.Warning)
            {
                // A successful read is handed to CompareReadModels, which works with the snapshots
                // stored in _writtenViewModels.
                CompareReadModels(resultEventArgs);
                return;
            }

            // A failed verification read replaces the handler's message and is reported through
            // WriteDone, even for a standalone Verify.
            resultEventArgs.Message = DataHandlerStrings.LocalizedText05;
            resultEventArgs.Success = Success.Failed;
            OnWriteDone(resultEventArgs);
        }

        private void OnScriptWriteDone(object sender, ResultEventArgs resultEventArgs)
        {
            // Only the write step of WriteAndVerify continues; in any other state the result is
            // passed straight to the caller.
            if (_state != FacadeState.WritingBeforeVerify)
            {
                OnWriteDone(resultEventArgs);
                return;
            }

            resultEventArgs.CommunicationAction = CommunicationAction.WriteAndVerify;
            if (resultEventArgs.Success == Success.Passed || resultEventArgs.Success == Success.Warning)
            {
                ReadAfterWrite(resultEventArgs);
                return;
            }

            // A failed write inside WriteAndVerify stops the chain, so no read-back is started.
            resultEventArgs.Message = DataHandlerStrings.LocalizedText06;
            resultEventArgs.Success = Success.Failed;
            OnWriteDone(resultEventArgs);
        }

        private void OnScriptHighLevelLogging(object sender, HighLevelLoggingEventArgs highLevelLoggingEventArgs)
        {
            OnHighLevelLogging(highLevelLoggingEventArgs);
        }

        private void OnScriptErrorMessage(object sender, ResultEventArgs resultEventArgs)
        {
            OnErrorMessage(resultEventArgs);
        }

        /// <summary>
        /// Copies the delegate to a local first so an unsubscribe between the null check and the
        /// call cannot cause a NullReferenceException; the other raisers use the same pattern.
        /// </summary>
        private void OnReadDone(ResultEventArgs e)
        {
            var handler = ReadDone;
            if (handler == null)
            {
                return;
            }
            handler(this, e);
        }

        private void OnWriteDone(ResultEventArgs e)
        {
            var handler = WriteDone;
            if (handler == null)
            {
                return;
            }
            handler(this, e);
        }

        private void OnVerifyDone(ResultEventArgs e)
        {
            var handler = VerifyDone;
            if (handler == null)
            {
                return;
            }
            handler(this, e);
        }

        private void OnHighLevelLogging(HighLevelLoggingEventArgs e)
        {
            var handler = HighLevelLogging;
            if (handler == null)
            {
                return;
            }
            handler(this, e);
        }

        private void OnErrorMessage(ResultEventArgs e)
        {
            var handler = ErrorMessage;
            if (handler == null)
            {
                return;
            }
            handler(this, e);
        }

        /// <summary>
        /// False when no features were mapped; otherwise every mapped feature must grant the
        /// privilege. The other Has...Privilege methods follow this rule.
        /// </summary>
        private bool HasReadPrivilege()
        {
            if (_privilegesFeatures.Count > 0)
            {
                return _privilegesFeatures.All(IsReadAllowed);
            }
            return false;
        }

        private bool HasWritePrivilege()
        {
            if (_privilegesFeatures.Count > 0)
            {
                return _privilegesFeatures.All(IsWriteAllowed);
            }
            return false;
        }

        private bool HasResetPrivilege()
        {
            if (_privilegesFeatures.Count > 0)
            {
                return _privilegesFeatures.All(IsResetAllowed);
            }
            return false;
        }

        private bool HasVerifyPrivilege()
        {
            if (_privilegesFeatures.Count > 0)
            {
                return _privilegesFeatures.All(IsVerifyAllowed);
            }
            return false;
        }

        /// <summary>
        /// Load on every feature is enough, and failing that, Import on every feature. A mix is
        /// refused: if feature A grants only Load and B grants only Import, both checks fail and
        /// the result is false.
        /// </summary>
        private bool HasLoadPrivilege()
        {
            if (_privilegesFeatures.Count <= 0)
            {
                return false;
            }
            if (_privilegesFeatures.All(IsLoadAllowed))
            {
                return true;
            }
            return _privilegesFeatures.All(IsImportAllowed);
        }

        private bool HasSavePrivilege()
        {
            if (_privilegesFeatures.Count > 0)
            {
                return _privilegesFeatures.All(IsSaveAllowed);
            }
            return false;
        }

        /// <summary>
        /// Each Is...Allowed helper asks the device privileges about one feature for one kind of
        /// action, so it can be passed to All.
        /// </summary>
        private bool IsReadAllowed(Feature2 privilegesFeature)
        {
            return _privileges.HasPrivilege(privilegesFeature, PrivilegeKind.Read);
        }

        private bool IsWriteAllowed(Feature2 privilegesFeature)
        {
            return _privileges.HasPrivilege(privilegesFeature, PrivilegeKind.Write);
        }

        private bool IsResetAllowed(Feature2 privilegesFeature)
        {
            return _privileges.HasPrivilege(privilegesFeature, PrivilegeKind.Reset);
        }

        private bool IsVerifyAllowed(Feature2 privilegesFeature)
        {
            return _privileges.HasPrivilege(privilegesFeature, PrivilegeKind.Verify);
        }

        private bool IsLoadAllowed(Feature2 privilegesFeature)
        {
            return _privileges.HasPrivilege(privilegesFeature, PrivilegeKind.Load);
        }

        private bool IsImportAllowed(Feature2 privilegesFeature)
        {
            return _privileges.HasPrivilege(privilegesFeature, PrivilegeKind.Import);
        }

        private bool IsSaveAllowed(Feature2 privilegesFeature)
        {
            return _privileges.HasPrivilege(privilegesFeature, PrivilegeKind.Save);
        }

        /// <summary>
        /// Other means results pass straight through. WritingBeforeVerify is the write step of
        /// WriteAndVerify. ReadingBeforeVerifyAfterWriting is the read-back after that write.
        /// ReadingBeforeVerify is the read for a standalone Verify.
        /// </summary>
        private enum FacadeState
        {
            Other,
            ReadingBeforeVerifyAfterWriting,
            WritingBeforeVerify,
            ReadingBeforeVerify
        }
    }
}
