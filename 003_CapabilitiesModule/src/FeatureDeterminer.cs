/*
 * Determines a network node's feature list by chaining three asynchronous reads: the capability
 * read, the sub-capability version read and, only when an ActiLume wireless or wired mode feature
 * is found, an ActiLume mode read. Each stage's completion handler unsubscribes itself, checks the
 * shared cancellation token and starts the next stage. BeginReadingCapabilities is the entry
 * point, and FeaturesChanged is raised at the end of each path, including cancellation. Callers
 * subscribe first, then read FeatureResults and VersionedSubCapabilities, which stay null if
 * cancellation stopped the chain before they were set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CapabilitiesModule;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;
using Utility.Types;

internal class FeatureDeterminer
{
    private const string PLACEHOLDER_TOKEN = "placeholder";
    private readonly CapabilitiesReader _capabilitiesReader;
    private readonly SubCapabilitiesVersionReader _subCapabilitiesVersionReader;
    private readonly ActiLumeModeReader _actiLumeModeReader;
    private readonly Utility.Types.CancellationToken _cancellationToken;
    /// <summary>
    /// Backing delegate for FeaturesChanged; the custom accessors update it atomically and
    /// RaiseFeaturesChanged invokes it.
    /// </summary>
    private EventHandler<EventArgs> FeaturesDetermined;
    private List<VersionedSubCapability> _versionedSubCapabilities;
    private List<FeatureResult> _featureResults;
    /// <summary>
    /// Copies memoryBankVersions before handing it to the CapabilitiesReader, so later adds or
    /// removals on the caller's dictionary do not reach the reader; a null dictionary throws here.
    /// </summary>
    internal FeatureDeterminer(NetworkNode node, ICommunicationManager commManager, Dictionary<CapabilityKey, int> memoryBankVersions, Utility.Types.CancellationToken cancellationToken, List<Capability> capabilitiesToFilter = null)
    {
        _cancellationToken = cancellationToken;
        Dictionary<CapabilityKey, int> mbv = CopyMemoryBankVersions(memoryBankVersions);
        _capabilitiesReader = new CapabilitiesReader(node, commManager, mbv, _cancellationToken, capabilitiesToFilter);
        _subCapabilitiesVersionReader = new SubCapabilitiesVersionReader(node, commManager, _cancellationToken);
        _actiLumeModeReader = new ActiLumeModeReader(node, commManager);
    }
    internal event EventHandler<EventArgs> FeaturesChanged
    {
        add
        {
            EventHandler<EventArgs> prevHandler;
            EventHandler<EventArgs> newHandler = FeaturesDetermined;
            // Lock-free add: combine with the snapshot and publish only if the field still holds
            // that snapshot; if another thread swapped it meanwhile, CompareExchange returns the
            // newer delegate and the loop retries with it.
            do
            {
                prevHandler = newHandler;
                EventHandler<EventArgs> combined = (EventHandler<EventArgs>)Delegate.Combine(prevHandler, value);
                newHandler = System.Threading.Interlocked.CompareExchange(ref FeaturesDetermined, combined, prevHandler);
            }
            while ((object)newHandler != (object)prevHandler);
        }
        remove
        {
            EventHandler<EventArgs> prevHandler;
            EventHandler<EventArgs> newHandler = FeaturesDetermined;
            // Same retry loop as add, using Delegate.Remove; removing a handler that is not
            // subscribed leaves the delegate unchanged.
            do
            {
                prevHandler = newHandler;
                EventHandler<EventArgs> remaining = (EventHandler<EventArgs>)Delegate.Remove(prevHandler, value);
                newHandler = System.Threading.Interlocked.CompareExchange(ref FeaturesDetermined, remaining, prevHandler);
            }
            while ((object)newHandler != (object)prevHandler);
        }
    }
    internal List<VersionedSubCapability> VersionedSubCapabilities
    {
        get => _versionedSubCapabilities;
        private set => _versionedSubCapabilities = value;
    }
    internal List<FeatureResult> FeatureResults
    {
        get => _featureResults;
        private set => _featureResults = value;
    }
    internal void BeginReadingCapabilities()
    {
        // A token already cancelled skips all reads but still raises FeaturesChanged, so
        // subscribers are not left waiting; FeatureResults stays null.
        if (_cancellationToken.IsCancellationRequested)
        {
            RaiseFeaturesChanged();
            return;
        }
        // Subscribes before starting the read so a completion raised during BeginRead is still
        // handled.
        _capabilitiesReader.CapabilitiesRead += OnCapabilitiesRead;
        _capabilitiesReader.BeginRead();
    }
    private static Dictionary<CapabilityKey, int> CopyMemoryBankVersions(Dictionary<CapabilityKey, int> memoryBankVersions)
    {
        Dictionary<CapabilityKey, int> r = new Dictionary<CapabilityKey, int>();
        foreach (KeyValuePair<CapabilityKey, int> kvp in memoryBankVersions)
        {
            r.Add(kvp.Key, kvp.Value);
        }
        return r;
    }
    private void OnCapabilitiesRead(object sender, EventArgs eventArgs)
    {
        // Unsubscribes first so this stage runs once per subscription even if the reader raises
        // its event again.
        _capabilitiesReader.CapabilitiesRead -= OnCapabilitiesRead;
        if (_cancellationToken.IsCancellationRequested)
        {
            RaiseFeaturesChanged();
            return;
        }
        List<Capability> possibleCapabilities = _capabilitiesReader.Capabilities;
        // Each capability read from the device is expanded into its sub-capabilities, whose
        // versions are read next.
        List<SubCapability> scs = CapabilityMapper.ExpandCapabilities(possibleCapabilities);
        _subCapabilitiesVersionReader.VersionsRead += OnSubCapabilityVersionsRead;
        _subCapabilitiesVersionReader.BeginRead(scs);
    }
    private void OnSubCapabilityVersionsRead(object sender, EventArgs eventArgs)
    {
        _subCapabilitiesVersionReader.VersionsRead -= OnSubCapabilityVersionsRead;
        if (_cancellationToken.IsCancellationRequested)
        {
            RaiseFeaturesChanged();
            return;
        }
        List<VersionedSubCapability> versionedSubCapabilities = _subCapabilitiesVersionReader.VersionedSubCapabilities;
        // The exposed list holds clones, so callers receive separate VersionedSubCapability
        // objects from the ones BuildFeatures below works on.
        VersionedSubCapabilities = versionedSubCapabilities.Select(cap => (VersionedSubCapability)cap.Clone()).ToList();
        List<FeatureResult> features = BadgeHelpers.BuildFeatures(versionedSubCapabilities);
        FeatureResults = features;
        // Either ActiLume mode feature starts the same mode read; the else-if keeps a device with
        // both from subscribing and reading twice.
        if (FeatureResults.Any(f => f.FeatureSettings.FeatureId == Utility.FeatureSet.ActiLumeWirelessMode.FeatureId + ErrorMessages.py(24721)))
        {
            // If the device uses ActiLume, apply mode logic.
            _actiLumeModeReader.ActiLumeModeChanged += OnActiLumeModesRead;
            _actiLumeModeReader.StartModeRead();
        }
        else if (FeatureResults.Any(f => f.FeatureSettings.FeatureId == Utility.FeatureSet.ActiLumeWiredMode.FeatureId + ErrorMessages.py(24721)))
        {
            // Else if the device uses ActiLume Wired, apply mode logic.
            _actiLumeModeReader.ActiLumeModeChanged += OnActiLumeModesRead;
            _actiLumeModeReader.StartModeRead();
        }
        else
        {
            // Without ActiLume mode features the results are final at this point.
            RaiseFeaturesChanged();
        }
    }
    private void OnActiLumeModesRead(object sender, EventArgs eventArgs)
    {
        _actiLumeModeReader.ActiLumeModeChanged -= OnActiLumeModesRead;
        if (_cancellationToken.IsCancellationRequested)
        {
            RaiseFeaturesChanged();
            return;
        }
        // Both mode expansions and the scene expansion run whichever branch started the read; each
        // returns at once if its feature is absent.
        ExpandModeFeature(Utility.FeatureSet.ActiLumeWirelessMode.FeatureId);
        ExpandModeFeature(Utility.FeatureSet.ActiLumeWiredMode.FeatureId);
        ExpandSceneFeature(Utility.FeatureSet.ActiLumeWiredScene.FeatureId);
        RaiseFeaturesChanged();
    }
    private void ExpandModeFeature(string featureId)
    {
        // SingleOrDefault throws if more than one result matches the suffixed id.
        FeatureResult f = FeatureResults.SingleOrDefault(r => r.FeatureSettings.FeatureId == featureId + ErrorMessages.py(24721));
        if (f == null)
        {
            return;
        }
        // Replaces the single result with one per enabled mode, keeping its version and script but
        // using the bare featureId. For example, enabled modes 1 and 3 give two results with those
        // mode values; no enabled modes removes the feature entirely.
        FeatureResults.Remove(f);
        foreach (var e in _actiLumeModeReader.EnabledModes)
        {
            int i = e;
            FeatureResults.Add(new FeatureResult(new FeatureSettings(featureId, f.FeatureSettings.FeatureVersion, i), f.FeatureScript));
        }
    }
    private void ExpandSceneFeature(string featureId)
    {
        FeatureResult f = FeatureResults.SingleOrDefault(r => r.FeatureSettings.FeatureId == featureId + ErrorMessages.py(24721));
        if (f == null)
        {
            return;
        }
        FeatureResults.Remove(f);
        // Adds one result per value the loop steps through, with bounds and step taken from
        // ValueTable.qb, each keeping the original version and script.
        for (int scene = ValueTable.qb(5); scene <= ValueTable.qb(10); scene += ValueTable.qb(5))
        {
            FeatureResults.Add(new FeatureResult(new FeatureSettings(featureId, f.FeatureSettings.FeatureVersion, scene), f.FeatureScript));
        }
    }
    private void RaiseFeaturesChanged()
    {
        // Reads the field once into a local so a handler removed by another thread between the
        // null check and the call cannot cause a null invocation.
        EventHandler<EventArgs> handler = FeaturesDetermined;
        if (handler == null)
        {
            return;
        }
        handler(this, new EventArgs());
    }
}
