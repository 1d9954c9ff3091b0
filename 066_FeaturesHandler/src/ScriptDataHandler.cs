using FeatureGenerics;
using FeatureGenerics.Interfaces;
using FeaturesHandler;
using FeaturesHandler.FileHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Utility;
using CommLayerInterface;
using FeaturesHandler.Activity;
using FeaturesHandler.DataHandler;

/// <summary>
/// Provides a generic datahandler implementation
/// </summary>
internal class ScriptDataHandler : IScriptDataHandler
{
    /// <summary>
    /// <see langword="true" /> when the feature is configured to be able be reset, otherwise <see langword="false" />
    /// </summary>
    private readonly bool _isResettable;
    /// <summary>
    /// Privileges holding read/write rights for the feature handled
    /// </summary>
    private readonly DevicePrivileges _privileges;
    /// <summary>
    /// <see cref="Feature2"/> part for the feature to understand the privileges
    /// </summary>
    private readonly Feature2 _privilegesFeature;
    /// <summary>
    /// Data used for tooltips, selection lists, help etc.
    /// </summary>
    private readonly ApplicationProfile _applicationProfile;
    /// <summary>
    /// Datahandler to be wrapped
    /// </summary>
    private readonly FeatureGenerics.DataHandler.IFeatureDataHandler _dataHandler;

    /// <summary>
    /// Initializes an instance of the <see cref="ScriptDataHandler" /> class.
    /// </summary>
    /// <param name="dataHandler">Datahandler to be wrapped.</param>
    /// <param name="privileges">Privileges holding read/write rights for the feature handled.</param>
    /// <param name="profile">Data used for tooltips, selection lists, help etc.</param>
    /// <param name="isResettable">True when the feature is configured to be able be reset,
    /// otherwise false.</param>
    internal ScriptDataHandler(FeatureGenerics.DataHandler.IFeatureDataHandler dataHandler,
        DevicePrivileges privileges, ApplicationProfile profile, bool isResettable = false)
    {
        this._dataHandler = dataHandler;
        this._privileges = privileges;
        this._applicationProfile = profile;

        // The feature id has to map to a privilege feature; without one no privilege check could
        // be made, so construction fails.
        Feature2? featId = FeatureCodeMapper.MapFeatureCode(FeatureId);
        if (!featId.HasValue)
        {
            throw new InvalidOperationException(DataHandlerStrings.LocalizedText09);
        }

        this._privilegesFeature = featId.Value;

        // Handlers are attached after _privilegesFeature is set, so no callback can run before the
        // privilege feature is known.
        this._dataHandler.FeatureDataReset += this.OnFeatureDataReset;
        this._dataHandler.FeatureDataWritten += this.DataHandlerFeatureDataWritten;
        this._isResettable = isResettable;

        this._dataHandler.FeatureDataReceived += this.OnFeatureDataReceived;
        // Errors are forwarded with the original sender rather than this wrapper.
        this._dataHandler.ErrorMessage += (sender, e) => this.ErrorMessage?.Invoke(sender, e);
    }

    /// <summary>
    /// Event notifying that write has finished
    /// </summary>
    public event EventHandler<ResultEventArgs> WriteDone;

    /// <summary>
    /// Event notifying that read has finished
    /// </summary>
    public event EventHandler<ResultEventArgs> ReadDone;

    /// <summary>
    /// Event to log the state of the section
    /// </summary>
    public event EventHandler<HighLevelLoggingEventArgs> HighLevelLogging;

    /// <summary>
    /// Event notifying that error message is fired
    /// </summary>
    public event EventHandler<ResultEventArgs> ErrorMessage;

    /// <summary>
    /// Gets the featureId of the feature.
    /// </summary>
    public string FeatureId
    {
        get
        {
            return this._dataHandler.FeatureId;
        }
    }

    /// <summary>
    /// Gets the name of the feature
    /// </summary>
    public string FeatureLongName
    {
        get
        {
            return this._dataHandler.FeatureLongName;
        }
    }

    /// <summary>
    /// Gets or sets a value that contains the node to send read commands to.
    /// </summary>
    public NetworkNode ReadNode
    {
        get
        {
            return this._dataHandler.ReadNode;
        }

        set
        {
            this._dataHandler.ReadNode = value;
        }
    }

    /// <summary>
    /// Gets or sets a value that contains the node to send write commands to.
    /// </summary>
    public NetworkNode WriteNode
    {
        get
        {
            return this._dataHandler.WriteNode;
        }

        set
        {
            this._dataHandler.WriteNode = value;
        }
    }

    /// <summary>
    /// Gets or sets the <see cref="IFeatureScript" /> this datahandler should use if the datahandler implementation is
    /// script-based
    /// </summary>
    public FeatureGenerics.Interfaces.IFeatureScript Script
    {
        get
        {
            return this._dataHandler.Script;
        }

        set
        {
            this._dataHandler.Script = value;
        }
    }

    /// <summary>
    /// Gets the <see cref="FeatureGenerics.ViewModel.FeatureViewModel" /> holding the data used by the datahandler.
    /// </summary>
    public FeatureGenerics.ViewModel.FeatureViewModel Model
    {
        get
        {
            return this._dataHandler.Model;
        }
    }

    /// <summary>
    /// Gets the list of numbers of memory banks used by the feature
    /// </summary>
    public List<UInt16> FeatureMemoryBanks
    {
        get
        {
            return this._dataHandler.FeatureMemoryBanks;
        }
    }

    /// <summary>
    /// Gets a value indicating whether any recoverable errors were detected on the last read
    /// </summary>
    public bool RecoverableErrorDetectedDuringRead
    {
        get
        {
            return this._dataHandler.RecoverableErrorDetectedDuringRead;
        }
    }

    /// <summary>
    /// Returns a value indicating whether reading is possible or not.
    /// </summary>
    ///
    /// <returns>True if reading is allowed, false otherwise</returns>
    public bool CanRead()
    {
        // Either read right is enough, because Read performs whichever parts are permitted.
        return this._privileges.CheckPrivileges(this._privilegesFeature, FeatureOperation.ReadEnabled)
               ||
               this._privileges.CheckPrivileges(this._privilegesFeature, FeatureOperation.ReadConfigurations);
    }

    /// <summary>
    /// Returns a value indicating whether writing is possible or not.
    /// </summary>
    /// <returns>True if writing is allowed, false otherwise</returns>
    public bool CanWrite()
    {
        return this._privileges.CheckPrivileges(this._privilegesFeature, FeatureOperation.WriteEnabled)
               ||
               this._privileges.CheckPrivileges(this._privilegesFeature, FeatureOperation.WriteConfigurations);
    }

    /// <summary>
    /// Returns a value indicating whether resetting is allowed or not.
    /// </summary>
    /// <returns>True if resetting is possible, false otherwise</returns>
    public bool CanReset()
    {
        // Resetting needs a write right and also requires the feature to be configured as
        // resettable.
        return this.CanWrite()
               &&
               this._isResettable;
    }

    /// <summary>
    /// Returns a value indicating whether the privileges allow storage of the section.
    /// </summary>
    /// <returns>True if the privileges allow storage of the section, otherwise false.</returns>
    public bool PrivilegesAllowSaving()
    {
        return this._privileges.CheckPrivileges(this._privilegesFeature, FeatureOperation.SaveConfigurations);
    }

    /// <summary>
    /// Returns a value indicating whether the privileges allow loading of an enable config
    /// </summary>
    /// <returns>True if the privileges allow loading of an enable config, otherwise false.</returns>
    public bool PrivilegesAllowLoadingEnabled()
    {
        return this._privileges.CheckPrivileges(this._privilegesFeature, FeatureOperation.LoadEnabled);
    }

    /// <summary>
    /// Returns a value indicating whether the privileges allow loading of a configuration
    /// </summary>
    /// <returns>True if the privileges allow loading of a configuration, otherwise false.</returns>
    public bool PrivilegesAllowLoadingConfiguration()
    {
        return this._privileges.CheckPrivileges(this._privilegesFeature, FeatureOperation.LoadConfigurations);
    }

    /// <summary>
    /// Sets the data of the handler
    /// </summary>
    /// <param name="result">result of the event</param>
    /// <param name="message">message set</param>
    public void SetActionResultStatus(bool result, string message)
    {
        this._dataHandler.SetActionResultStatus(result, message);
    }

    /// <summary>
    /// Reads enabled and all configurations from the network
    /// </summary>
    public void Read()
    {
        // Flags and the pending list are reset before the Script check, so even a call that fails
        // immediately leaves no result from an earlier action.
        this._dataHandler.RecoverableErrorDetectedDuringRead = false;
        // State has to be set before any error entry is generated, because GenerateErrorEntry
        // picks the event and the action from it.
        this._dataHandler.State = ReadWriteStatus.Reading;
        this.CleanupDataHandler();

        if (this.Script == null)
        {
            this.GenerateErrorEntry(Success.Error, DataHandlerStrings.LocalizedText19);
            return;
        }

        // The read fills a copy; Model itself is replaced only in HandleViewModelValidation once
        // all features have answered.
        this._dataHandler.TempModel = (FeatureViewModel)this.Model.Clone();

        // Becomes true only if at least one permitted part was started without throwing; having
        // neither read right ends in an error.
        var isCommunicationSucces = false;
        if (this._privileges.CheckPrivileges(this._privilegesFeature, FeatureOperation.ReadEnabled))
        {
            try
            {
                this._dataHandler.ReadEnabled();
                isCommunicationSucces = true;
            }
            catch (InvalidCastException)
            {
                this.GenerateErrorEntry(Success.Error, DataHandlerStrings.LocalizedText03);
                return;
            }
            catch (ArgumentException)
            {
                this.GenerateErrorEntry(Success.Error, DataHandlerStrings.LocalizedText04);
                return;
            }
        }

        if (this._privileges.CheckPrivileges(this._privilegesFeature, FeatureOperation.ReadConfigurations))
        {
            try
            {
                this._dataHandler.ReadConfiguration();
                isCommunicationSucces = true;
            }
            catch (InvalidCastException)
            {
                this.GenerateErrorEntry(Success.Error, DataHandlerStrings.LocalizedText03);
                return;
            }
            catch (ArgumentException)
            {
                this.GenerateErrorEntry(Success.Error, DataHandlerStrings.LocalizedText04);
                return;
            }
        }

        if (!isCommunicationSucces)
        {
            this.GenerateErrorEntry(Success.Error, StringResolver.GetString(31254));
            return;
        }

        // Completions can arrive on other threads while this runs, so the pending list is
        // inspected under its own lock. Anything still pending here is reported as incomplete, and
        // the final result is left to OnFeatureDataReceived.
        var features = this._dataHandler.FeaturesPending;
        var lockWasTaken = false;
        try
        {
            Monitor.Enter(features, ref lockWasTaken);
            if (this._dataHandler.FeaturesPending.Any())
            {
                this.GenerateErrorEntry(Success.Incomplete, StringResolver.GetString(31329));
            }
        }
        finally
        {
            if (lockWasTaken)
            {
                Monitor.Exit(features);
            }
        }
    }

    /// <summary>
    /// Writes all data to the network
    /// </summary>
    public void Write()
    {
        this._dataHandler.RecoverableErrorDetectedDuringRead = false;
        this._dataHandler.State = ReadWriteStatus.Writing;
        this.CleanupDataHandler();

        if (this.Script == null)
        {
            this.GenerateErrorEntry(Success.Error, DataHandlerStrings.LocalizedText19);
            return;
        }

        // An invalid model is never sent; the error is raised before anything is cloned or
        // written.
        if (!this.Model.IsValid)
        {
            this.GenerateErrorEntry(Success.Error, StringResolver.GetString(31325));
            return;
        }

        this._dataHandler.TempModel = (FeatureViewModel)this.Model.Clone();

        var isCommunicationSucces = false;
        if (this._privileges.CheckPrivileges(this._privilegesFeature, FeatureOperation.WriteEnabled))
        {
            try
            {
                this._dataHandler.WriteEnabled();
                isCommunicationSucces = true;
            }
            catch (InvalidCastException)
            {
                this.GenerateErrorEntry(Success.Error, DataHandlerStrings.LocalizedText03);
                return;
            }
            catch (ArgumentException)
            {
                this.GenerateErrorEntry(Success.Error, DataHandlerStrings.LocalizedText06);
                return;
            }
        }

        if (this._privileges.CheckPrivileges(this._privilegesFeature, FeatureOperation.WriteConfigurations))
        {
            try
            {
                this._dataHandler.WriteConfiguration();
                isCommunicationSucces = true;
            }
            catch (InvalidCastException)
            {
                this.GenerateErrorEntry(Success.Error, DataHandlerStrings.LocalizedText03);
                return;
            }
            catch (ArgumentException)
            {
                this.GenerateErrorEntry(Success.Error, string.Format(DataHandlerStrings.LocalizedText06, this.FeatureLongName));
                return;
            }
        }

        if (!isCommunicationSucces)
        {
            this.GenerateErrorEntry(Success.Error, StringResolver.GetString(31309));
            return;
        }

        var features = this._dataHandler.FeaturesPending;
        var lockWasTaken = false;
        try
        {
            Monitor.Enter(features, ref lockWasTaken);
            if (this._dataHandler.FeaturesPending.Any())
            {
                this.GenerateErrorEntry(Success.Incomplete, StringResolver.GetString(31407));
            }
        }
        finally
        {
            if (lockWasTaken)
            {
                Monitor.Exit(features);
            }
        }
    }

    /// <summary>
    /// Resets the configuration of the feature to its defaults
    /// </summary>
    public void Reset()
    {
        this._dataHandler.State = ReadWriteStatus.Resetting;
        this.CleanupDataHandler();

        if (this.Script == null)
        {
            this.GenerateErrorEntry(Success.Error, DataHandlerStrings.LocalizedText19);
            return;
        }

        // Reset only needs one of the two write rights; unlike CanReset, it does not check
        // _isResettable here.
        if (this._privileges.CheckPrivileges(this._privilegesFeature, FeatureOperation.WriteEnabled) ||
            this._privileges.CheckPrivileges(this._privilegesFeature, FeatureOperation.WriteConfigurations))
        {
            try
            {
                this._dataHandler.ResetConfiguration();
            }
            catch (InvalidCastException)
            {
                this.GenerateErrorEntry(Success.Error, DataHandlerStrings.LocalizedText03);
                return;
            }
            catch (ArgumentException)
            {
                this.GenerateErrorEntry(Success.Error, DataHandlerStrings.LocalizedText06);
                return;
            }
        }
        else
        {
            this.GenerateErrorEntry(Success.Error, StringResolver.GetString(31370));
            return;
        }

        var features = this._dataHandler.FeaturesPending;
        var lockWasTaken = false;
        try
        {
            Monitor.Enter(features, ref lockWasTaken);
            if (this._dataHandler.FeaturesPending.Any())
            {
                this.GenerateErrorEntry(Success.Incomplete, StringResolver.GetString(31468));
            }
        }
        finally
        {
            if (lockWasTaken)
            {
                Monitor.Exit(features);
            }
        }
    }

    /// <summary>
    /// Datahandler event triggered when data is reset
    /// </summary>
    protected void OnFeatureDataReset(object sender, FeatureEventArgs e)
    {
        // Results are combined with &=, so one failed feature makes the whole action fail;
        // CleanupDataHandler sets the flag back to true before each new action.
        this._dataHandler.ReadWriteResult &= e.Result;
        this.HandleLoggingEvent(e.Result, CommunicationState.Resetting, Utility.FeatureSet.GetDisplayName(e.FeatureName), this.WriteNode.Address, DateTime.Now);
        // Every event path ends in the shared completion handler so the pending list shrinks the
        // same way for read, write and reset.
        this.OnFeatureDataReceived(e.FeatureName);
    }

    /// <summary>
    /// Datahandler event triggered when data is read
    /// </summary>
    public void OnFeatureDataReceived(object sender, FeatureEventArgs e)
    {
        this._dataHandler.ReadWriteResult &= e.Result;
        this._dataHandler.HandleFeatureDataReceived(e.FeatureName);
        this.HandleLoggingEvent(e.Result, CommunicationState.Reading, FeatureSet.GetDisplayName(e.FeatureName), this.ReadNode.Address, DateTime.Now);
        // This calls the private string overload, not this event handler again.
        this.OnFeatureDataReceived(e.FeatureName);
    }

    /// <summary>
    /// Datahandler event triggered when data is written
    /// </summary>
    private void DataHandlerFeatureDataWritten(object sender, FeatureEventArgs e)
    {
        this._dataHandler.ReadWriteResult &= e.Result;
        this.HandleLoggingEvent(e.Result, CommunicationState.Writing, FeatureSet.GetDisplayName(e.FeatureName), this.WriteNode.Address, DateTime.Now);
        this.OnFeatureDataReceived(e.FeatureName);
    }

    /// <summary>
    /// Handler called when a feature has finished its communication action
    /// </summary>
    /// <param name="name">Name of the feature(s) received</param>
    private void OnFeatureDataReceived(string name)
    {
        // Completion handling runs under the same lock as the Read, Write and Reset tail checks,
        // so the "nothing pending" decision and the final result are taken only once, by the call
        // that removes the last item.
        var features = this._dataHandler.FeaturesPending;
        var lockWasTaken = false;
        try
        {
            Monitor.Enter(features, ref lockWasTaken);
            // A name that is not pending is ignored, so a duplicate or late notification still
            // reaches the checks below but removes nothing.
            if (this._dataHandler.FeaturesPending.Contains(name))
            {
                this._dataHandler.FeaturesPending.Remove(name);
            }

            // While other features are still outstanding, this callback only records its result;
            // the final event is raised by the last completion.
            if (this._dataHandler.FeaturesPending.Count != 0)
            {
                return;
            }

            // Only reads bring new data into TempModel, so validation and copying are skipped for
            // writes and resets.
            if (this._dataHandler.State == ReadWriteStatus.Reading)
            {
                this.HandleViewModelValidation();
            }

            // ActionResult may have been set to false through SetActionResultStatus together with
            // a message; in that case that message is kept instead of being replaced by the
            // generic status text.
            if (this._dataHandler.ActionResult)
            {
                this._dataHandler.StatusMessage = this._dataHandler.ReadWriteResult ? DataHandlerStrings.LocalizedText18 : DataHandlerStrings.LocalizedText01;
            }

            // Both flags must hold for OK. Example: three features where one reports false leaves
            // ReadWriteResult false through the &= in the event handlers, so the whole action
            // reports Error.
            var resultType = this._dataHandler.ActionResult && this._dataHandler.ReadWriteResult ? Success.OK : Success.Error;
            this.GenerateErrorEntry(resultType, this._dataHandler.StatusMessage);
        }
        finally
        {
            if (lockWasTaken)
            {
                Monitor.Exit(features);
            }
        }
    }

    /// <summary>
    /// Validates the model when a script has read its data
    /// </summary>
    private void HandleViewModelValidation()
    {
        // TempModel is the clone taken at the start of Read; it is validated before being copied
        // back into Model, so the model the user sees only changes once every pending feature has
        // been read.
        var validModel = this._dataHandler.TempModel;
        validModel.Validate();

        // If the copy fails, Model keeps its previous contents and the failure is reported through
        // the wrapped handler's error event, separately from the ReadDone result raised
        // afterwards.
        if (!FeatureViewModelCopier.CopyViewModel(this._applicationProfile, this._dataHandler.TempModel, this.Model))
        {
            this._dataHandler.InvokeErrorMessage(string.Format(DataHandlerStrings.LocalizedText02, this.FeatureId), null);
        }
    }

    /// <summary>
    /// Clears the feature cache and sets/resets all values related to read/write actions
    /// </summary>
    private void CleanupDataHandler()
    {
        var features = this._dataHandler.FeaturesPending;
        var lockWasTaken = false;
        try
        {
            Monitor.Enter(features, ref lockWasTaken);
            // Clearing drops items from any earlier action, so late callbacks from that action
            // find nothing to remove.
            this._dataHandler.FeaturesPending.Clear();
        }
        finally
        {
            if (lockWasTaken)
            {
                Monitor.Exit(features);
            }
        }

        // These start as true so that the &= in the event handlers can only turn them false.
        this._dataHandler.ReadWriteResult = true;
        this._dataHandler.ActionResult = true;
        this._dataHandler.StatusMessage = string.Empty;
    }

    /// <summary>
    /// Updates all attributes for the communication action state of the feature
    /// </summary>
    /// <param name="result">Succeeded or failed <see cref="Success" /></param>
    /// <param name="message">Message to display</param>
    private void GenerateErrorEntry(Success result, string message)
    {
        // Any state other than Reading, including Resetting, raises WriteDone, so listeners for
        // resets have to subscribe to WriteDone.
        var updateEvent = (this._dataHandler.State == ReadWriteStatus.Reading)
            ? this.ReadDone
            : this.WriteDone;

        var action = (this._dataHandler.State == ReadWriteStatus.Reading)
            ? CommunicationAction.Read
            : (this._dataHandler.State == ReadWriteStatus.Resetting)
                ? CommunicationAction.Reset
                : CommunicationAction.Write;

        updateEvent?.Invoke(this, new ResultEventArgs(this.FeatureId, result, message, action));
    }

    /// <summary>
    /// Updates all attributes for the communication action state of the feature
    /// </summary>
    /// <param name="succes">Succeeded or failed</param>
    /// <param name="state">Read or Write</param>
    /// <param name="feature">Name of the feature</param>
    /// <param name="addr">Address of the network node</param>
    /// <param name="timeStamp">When the result update got available</param>
    private void HandleLoggingEvent(bool succes, CommunicationState state, string feature, NetworkLayout.NetworkAddress addr, DateTime timeStamp)
    {
        var eventArgs = new HighLevelLoggingEventArgs
        {
            FeatureSet = FeatureLongName, // Log the section (feature set) and not the individual feature
            FeatureName = feature,
            Succes = succes,
            State = state,
            Addr = addr,
            TimeStamp = timeStamp
        };

        // The delegate is copied to a local first, so a handler that unsubscribes between the null
        // check and the call cannot cause a null invocation.
        var updateEvent = this.HighLevelLogging;
        if (updateEvent == null)
        {
            return;
        }

        updateEvent(this, eventArgs);
    }
}
