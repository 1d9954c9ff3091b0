/*
 * Drives a device node through communication initialization and later finalization, reporting each
 * outcome through an event. InitializeDevice stores its arguments in fields, then either goes
 * straight to the access-level step or asks the proxy to initialize and resumes when the proxy's
 * completion event fires. The access-level step may wait for AccessControl before marking memory
 * banks writable and raising DeviceInitializeDone. ApplyAccessLevel mirrors this for teardown: an
 * optional access-level reset, then proxy finalization, then DeviceFinalizeDone. Each handler
 * detaches itself when first called.
 */
using CapabilitiesModule;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Linq;

class CommInitializer
{

    private readonly NetworkNode _node;
    private readonly CommInitializationProxy _proxy;
    private readonly DirtyBytesProxy _dirtyProxy;
    private readonly CommLayer.ICommunicationManager _commManager;

    /// <summary>
    /// Set on each InitializeDevice call and read later by SetInitializationAccessLevel, possibly
    /// after the proxy's asynchronous completion.
    /// </summary>
    private bool _setAccessLevel;

    /// <summary>
    /// Keeps the proxy's initialization result so InitializationDone can AND it with later steps;
    /// InitializeDevice resets it to null so a previous run's result is not reused.
    /// </summary>
    private StatusEventArgs _initializationEventArgs;
    internal event EventHandler<StatusEventArgs> DeviceInitializeDone;
    internal event EventHandler<StatusEventArgs> DeviceFinalizeDone;

    internal CommInitializer(NetworkNode node, CommLayer.ICommunicationManager commManager)
    {

        _node = node;
        _commManager = commManager;
        _proxy = new CommInitializationProxy(commManager);

        _dirtyProxy = new DirtyBytesProxy(commManager);
    }

    internal bool CanAbortInitialization
    {
        get { return _proxy.AbortInitializationSupported(_node); }
    }
    internal bool RequiresUserAction(out string header, out string text)
    {
        return _proxy.InitializationRequiresUserAction(_node, out header, out text);
    }
    internal bool RequiresInitialization()
    {
        return _proxy.InitializationRequired(_node);
    }
    internal void AbortInitialization()
    {
        _proxy.AbortInitialization(_commManager.CurrentCommType);
    }

    /// <summary>
    /// Stored in fields because the chain that uses them may resume from event handlers after
    /// InitializeDevice has returned.
    /// </summary>
    private List<ushort> _initializeMemoryBanksToWrite;
    private List<ushort> _initializeWritableMemoryBanks;

    internal void InitializeDevice(bool setAccessLevel, ReadWriteStatus status, List<ushort> membanksToWrite, List<ushort> writableMemoryBanks = default(List<ushort>))
    {
        _setAccessLevel = setAccessLevel;
        _initializationEventArgs = null;
        _initializeWritableMemoryBanks = writableMemoryBanks;
        _initializeMemoryBanksToWrite = membanksToWrite;

        if (!RequiresInitialization())
        {

            SetInitializationAccessLevel();
            return;
        }

        // Attaching the handler before the call keeps it in place even if the proxy raises
        // completion during InitializeCommunication.
        _proxy.CommInitializationDone += _deviceCommunicationManager_CommInitializationDone;
        _proxy.InitializeCommunication(_node, status);

    }
    internal void ApplyAccessLevel(bool accessLevel)
    {
        // When no access level is requested or none are defined, the reset is skipped and
        // finalization starts at once.
        if (!accessLevel || !AccessControl.Levels.Any())
        {
            SetAccessLevelFinished();
            return;
        }
        AccessControl.AccessLevelSet += new EventHandler<AccessLevelSetEventArgs>(this.AccessControl_AccessLevelReset);
        AccessControl.ResetAccessLevel(_node);
    }
    void _deviceCommunicationManager_CommInitializationDone(object sender, StatusEventArgs e)
    {
        _initializationEventArgs = e;
        _proxy.CommInitializationDone -= _deviceCommunicationManager_CommInitializationDone;
        // A failed proxy initialization skips the access level and memory banks; passing true
        // keeps the stored false Result, since InitializationDone ANDs into it.
        if (!e.Result)
        {
            InitializationDone(true);
            return;
        }
        SetInitializationAccessLevel();

    }

    private void SetInitializationAccessLevel()
    {
        // Same shortcut as in ApplyAccessLevel: without a requested access level or defined
        // levels, only memory banks are handled.
        if (!_setAccessLevel || !AccessControl.Levels.Any())
        {
            SetMemBankWritableAndUpdateInitializationResult();
            return;
        }
        AccessControl.AccessLevelSet += new EventHandler<AccessLevelSetEventArgs>(this.AccessControl_AccessLevelSet);
        AccessLevelPasswordInfo pwPair = AccessControl.AccessLevelPasswordPairForLoggedInUser;
        AccessControl.SetAccessLevel(pwPair, _node);
    }

    private void SetMemBankWritableAndUpdateInitializationResult()
    {
        // The step counts as successful when dirty bytes are unsupported or SetMemorybanksToWrite
        // returns 0; any other return value reports failure.
        if (!_dirtyProxy.DirtyBytesSupported(_node) || _dirtyProxy.SetMemorybanksToWrite(_node, _initializeMemoryBanksToWrite, _initializeWritableMemoryBanks) == 0)
        {
            InitializationDone(true);
        }
        else
        {
            InitializationDone(false);
        }
    }

    void AccessControl_AccessLevelSet(object sender, AccessLevelSetEventArgs e)
    {
        AccessControl.AccessLevelSet -= new EventHandler<AccessLevelSetEventArgs>(this.AccessControl_AccessLevelSet);
        SetMemBankWritableAndUpdateInitializationResult();
    }

    private void InitializationDone(bool success)
    {
        // Without a subscriber nothing is raised and the result is not stored.
        if (DeviceInitializeDone != null)
        {
            if (_initializationEventArgs == null)
            {
                _initializationEventArgs = new StatusEventArgs(success, true);
            }
            // Example: the proxy reported Result true, then SetMemorybanksToWrite returned a
            // nonzero value, so success is false and Result becomes false.
            _initializationEventArgs.Result &= success;
            DeviceInitializeDone(this, _initializationEventArgs);
        }
    }

    void AccessControl_AccessLevelReset(object sender, EventArgs e)
    {
        AccessControl.AccessLevelSet -= new EventHandler<AccessLevelSetEventArgs>(this.AccessControl_AccessLevelReset);
        SetAccessLevelFinished();
    }

    private void SetAccessLevelFinished()
    {
        // Finalization goes through the proxy only for nodes whose initialization was required.
        if (!RequiresInitialization())
        {
            // No finalization is needed, so the event is raised at once with a successful result and
            // the proxy is not called.
            OnDeviceFinalizeDone(new StatusEventArgs(true, true));
            return;
        }
        _proxy.CommFinalizationDone += _proxy_CommFinalizationDone;
        _proxy.FinalizeCommunication(_node);
    }

    void _proxy_CommFinalizationDone(object sender, StatusEventArgs e)
    {
        _proxy.CommFinalizationDone -= _proxy_CommFinalizationDone;
        OnDeviceFinalizeDone(e);
    }

    private void OnDeviceFinalizeDone(StatusEventArgs e)
    {
        DeviceFinalizeDone?.Invoke(this, e);
    }
}
