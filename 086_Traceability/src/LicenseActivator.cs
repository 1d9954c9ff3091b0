/*
 * Wraps a native privileges library through Cdecl P/Invoke entry points, with most public members
 * forwarding straight to one of them. The constructor registers a managed callback with the native
 * side, and the finalizer unregisters it. Native privilege changes come back through that callback
 * and are raised to subscribers of PrivilegeStatusChanged. The displayable-detail and string
 * getters copy native memory into managed objects and then release it with the matching native
 * free function.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Threading;

internal class LicenseActivator : PrivilegesAdapter
{
  /// <summary>
  /// Holds the callback passed to native code, so the delegate stays reachable for as long as this
  /// object does; native code keeps only a function pointer to it, and a collected delegate would
  /// leave that pointer dangling.
  /// </summary>
  private readonly LicenseActivator.PrivilegesChangedHandler _eventHandler;
  /// <summary>
  /// Backing delegate for PrivilegeStatusChanged, updated only by the lock-free add and remove
  /// accessors below.
  /// </summary>
  private EventHandler<ResultEventArgs> PrivilegesChanged;

  [DllImport("PrivilegesWin32.dll", EntryPoint = "CreateCliLicense", CallingConvention = CallingConvention.Cdecl)]
  public static extern void CreateCliLicense(string guid);

  [DllImport("PrivilegesWin32.dll", EntryPoint = "CreateWorkflowLicense", CallingConvention = CallingConvention.Cdecl)]
  public static extern void CreateWorkflowLicense();

  [DllImport("PrivilegesWin32.dll", EntryPoint = "CreateEngineeringLicense", CallingConvention = CallingConvention.Cdecl)]
  public static extern void CreateEngineeringLicense(string guid);

  [DllImport("PrivilegesWin32.dll", EntryPoint = "CreateDevelopmentLicense", CallingConvention = CallingConvention.Cdecl)]
  public static extern void CreateDevelopmentLicense(string guid);

  [DllImport("PrivilegesWin32.dll", EntryPoint = "DisposeLicense", CallingConvention = CallingConvention.Cdecl)]
  public static extern void DisposeLicense();

  [DllImport("PrivilegesWin32.dll", EntryPoint = "DebugAddOperationOnFeatureWin32", CallingConvention = CallingConvention.Cdecl)]
  public static extern void DebugAddOperationOnFeatureWin32(LicenseOperation operation, LicenseFeature feature);

  [DllImport("PrivilegesWin32.dll", EntryPoint = "DebugAddOperationOnPluginWin32", CallingConvention = CallingConvention.Cdecl)]
  public static extern void DebugAddOperationOnPluginWin32(PluginOperation operation, LicensePlugin plugin);

  [DllImport("PrivilegesWin32.dll", EntryPoint = "DebugActivateWin32", CallingConvention = CallingConvention.Cdecl)]
  public static extern void DebugActivateWin32();

  [DllImport("PrivilegesWin32.dll", EntryPoint = "HookToPrivilegesChangedEventWin32", CallingConvention = CallingConvention.Cdecl)]
  private static extern void HookToPrivilegesChangedEventWin32(LicenseActivator.PrivilegesChangedHandler func);

  [DllImport("PrivilegesWin32.dll", EntryPoint = "UnHookToPrivilegesChangedEventWin32", CallingConvention = CallingConvention.Cdecl)]
  private static extern void UnHookToPrivilegesChangedEventWin32(LicenseActivator.PrivilegesChangedHandler func);

  /// <summary>
  /// I1 marshals the native return as a one-byte bool rather than the default four-byte Win32 BOOL;
  /// the other bool-returning imports marked I1 do the same.
  /// </summary>
  [DllImport("PrivilegesWin32.dll", EntryPoint = "GetIsActivatedWin32", CallingConvention = CallingConvention.Cdecl)]
  [return : MarshalAs (UnmanagedType.I1)]
  private static extern bool GetIsActivatedWin32();

  [DllImport("PrivilegesWin32.dll", EntryPoint = "GetIsDeactivatedByUserWin32", CallingConvention = CallingConvention.Cdecl)]
  [return : MarshalAs (UnmanagedType.I1)]
  private static extern bool GetIsDeactivatedByUserWin32();

  [DllImport("PrivilegesWin32.dll", EntryPoint = "SetIsDeactivatedByUserWin32", CallingConvention = CallingConvention.Cdecl)]
  private static extern void SetIsDeactivatedByUserWin32(bool value);

  /// <summary>
  /// Takes a plain array plus its element count; SetFeaturesToSkip and SetPluginsToSkip pass the
  /// list length as that count.
  /// </summary>
  [DllImport("PrivilegesWin32.dll", EntryPoint = "SetDisplayableLicenseDetailsFeaturesToSkipWin32", CallingConvention = CallingConvention.Cdecl)]
  private static extern void SetDisplayableLicenseDetailsFeaturesToSkipWin32(LicenseFeature[] features, Int32 numberOfFeaturesToSkip);

  [DllImport("PrivilegesWin32.dll", EntryPoint = "SetDisplayableLicenseDetailsPluginsToSkipWin32", CallingConvention = CallingConvention.Cdecl)]
  private static extern void SetDisplayableLicenseDetailsPluginsToSkipWin32(LicensePlugin[] plugins, Int32 numberOfPluginsToSkip);

  [DllImport("PrivilegesWin32.dll", EntryPoint = "ForceUpdateWin32", CallingConvention = CallingConvention.Cdecl)]
  private static extern void ForceUpdateWin32();

  [DllImport("PrivilegesWin32.dll", EntryPoint = "DeActivateWin32", CallingConvention = CallingConvention.Cdecl)]
  private static extern bool DeActivateWin32();

  [DllImport("PrivilegesWin32.dll", EntryPoint = "UpdateProxySettings32", CallingConvention = CallingConvention.Cdecl)]
  private static extern ProxySettingsResult UpdateProxySettings32(string address);

  [DllImport("PrivilegesWin32.dll", EntryPoint = "GetIsLicenseGenuineWin32", CallingConvention = CallingConvention.Cdecl)]
  private static extern GenuineCheckResult GetIsLicenseGenuineWin32(bool forceCheck);

  [DllImport("PrivilegesWin32.dll", EntryPoint = "OperationAllowedOnFeatureWin32", CallingConvention = CallingConvention.Cdecl)]
  [return : MarshalAs (UnmanagedType.I1)]
  private static extern bool OperationAllowedOnFeatureWin32(LicenseFeature feature, LicenseOperation operation);

  [DllImport("PrivilegesWin32.dll", EntryPoint = "OperationAllowedOnPluginWin32", CallingConvention = CallingConvention.Cdecl)]
  [return : MarshalAs (UnmanagedType.I1)]
  private static extern bool OperationAllowedOnPluginWin32(LicensePlugin plugin, PluginOperation operation);

  [DllImport("PrivilegesWin32.dll", EntryPoint = "ShowAllowedOnFeatureWin32", CallingConvention = CallingConvention.Cdecl)]
  [return : MarshalAs (UnmanagedType.I1)]
  private static extern bool ShowAllowedOnFeatureWin32(LicenseFeature feature);

  [DllImport("PrivilegesWin32.dll", EntryPoint = "ShowAllowedOnPluginWin32", CallingConvention = CallingConvention.Cdecl)]
  [return : MarshalAs (UnmanagedType.I1)]
  private static extern bool ShowAllowedOnPluginWin32(LicensePlugin plugin);

  /// <summary>
  /// Returns a native DisplayableDetails block that the caller must release with
  /// FreeDisplayableDetailsWin32; ReadDisplayableDetails does this for all three displayable-detail
  /// getters.
  /// </summary>
  [DllImport("PrivilegesWin32.dll", EntryPoint = "GetDisplayablePrivilegesWin32", CallingConvention = CallingConvention.Cdecl)]
  private static extern IntPtr GetDisplayablePrivilegesWin32();

  [DllImport("PrivilegesWin32.dll", EntryPoint = "GetDisplayablePluginPrivilegesWin32", CallingConvention = CallingConvention.Cdecl)]
  private static extern IntPtr GetDisplayablePluginPrivilegesWin32();

  [DllImport("PrivilegesWin32.dll", EntryPoint = "GetDisplayableLicenseDetailsWin32", CallingConvention = CallingConvention.Cdecl)]
  private static extern IntPtr GetDisplayableLicenseDetailsWin32();

  /// <summary>
  /// The pointer returned here, and by the plugin variant below, is released with
  /// FreeDisplayableBackdoorCodeWin32 after its text has been copied.
  /// </summary>
  [DllImport("PrivilegesWin32.dll", EntryPoint = "GetDisplayableBackdoorCodeWin32", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
  private static extern IntPtr GetDisplayableBackdoorCodeWin32();

  [DllImport("PrivilegesWin32.dll", EntryPoint = "GetDisplayablePluginBackdoorCodeWin32", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
  private static extern IntPtr GetDisplayablePluginBackdoorCodeWin32();

  [DllImport("PrivilegesWin32.dll", EntryPoint = "GetOrderNumberWin32", CallingConvention = CallingConvention.Cdecl)]
  private static extern IntPtr GetOrderNumberWin32();

  [DllImport("PrivilegesWin32.dll", EntryPoint = "FreeDisplayableDetailsWin32", CallingConvention = CallingConvention.Cdecl)]
  private static extern void FreeDisplayableDetailsWin32(IntPtr properties);

  [DllImport("PrivilegesWin32.dll", EntryPoint = "FreeDisplayableBackdoorCodeWin32", CallingConvention = CallingConvention.Cdecl)]
  private static extern void FreeDisplayableBackdoorCodeWin32(IntPtr backdoorCode);

  [DllImport("PrivilegesWin32.dll", EntryPoint = "FreeOrderNumberWin32", CallingConvention = CallingConvention.Cdecl)]
  private static extern void FreeOrderNumberWin32(IntPtr orderNumber);

  /// <summary>
  /// Registers the instance callback as soon as the object exists, so privilege changes reported by
  /// the native side reach OnPrivilegesChanged from then on.
  /// </summary>
  internal LicenseActivator()
  {
    _eventHandler = OnPrivilegesChanged;
    HookToPrivilegesChangedEventWin32(_eventHandler);
  }

  /// <summary>
  /// Unregisters the same delegate instance that the constructor registered, which is why it is
  /// kept in a readonly field.
  /// </summary>
  ~LicenseActivator()
  {
    UnHookToPrivilegesChangedEventWin32(_eventHandler);
  }

  public event EventHandler<ResultEventArgs> PrivilegeStatusChanged
  {
    add
    {
      EventHandler<ResultEventArgs> privilegesChanged;
      EventHandler<ResultEventArgs> newPrivilegesChanged;
      // Compare-and-swap loop: it builds a new combined delegate from a snapshot and stores it
      // only if the field still holds that snapshot. If another thread changed the field in
      // between, it retries with the fresh value, so concurrent subscriptions are not lost.
      do
      {
        privilegesChanged = PrivilegesChanged;
        newPrivilegesChanged = (EventHandler<ResultEventArgs>)Delegate.Combine(privilegesChanged, value);
      } while ((Object)Interlocked.CompareExchange(ref PrivilegesChanged, newPrivilegesChanged, privilegesChanged) != (Object)privilegesChanged);
    }
    remove
    {
      EventHandler<ResultEventArgs> privilegesChanged;
      EventHandler<ResultEventArgs> newPrivilegesChanged;
      // Same retry pattern as add, using Delegate.Remove. Removing a handler that is not
      // subscribed leaves the list unchanged.
      do
      {
        privilegesChanged = PrivilegesChanged;
        newPrivilegesChanged = (EventHandler<ResultEventArgs>)Delegate.Remove(privilegesChanged, value);
      } while ((Object)Interlocked.CompareExchange(ref PrivilegesChanged, newPrivilegesChanged, privilegesChanged) != (Object)privilegesChanged);
    }
  }

  /// <summary>
  /// Signature of the native callback. The UnmanagedFunctionPointer attribute makes the marshalled
  /// function pointer use Cdecl, matching the imports.
  /// </summary>
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  private delegate void PrivilegesChangedHandler(bool result);

  public bool IsActivated
  {
    get { return GetIsActivatedWin32(); }
  }

  public bool IsDeactivatedByUser
  {
    get { return GetIsDeactivatedByUserWin32(); }
    set { SetIsDeactivatedByUserWin32(value); }
  }

  /// <summary>
  /// Copies the list to an array for marshalling. An empty list sends an empty array with a count
  /// of 0, and a null list fails at ToArray before any native call.
  /// </summary>
  public void SetFeaturesToSkip(List<LicenseFeature> featuresToSkip)
  {
    LicenseFeature[] features = featuresToSkip.ToArray();
    SetDisplayableLicenseDetailsFeaturesToSkipWin32(features, featuresToSkip.Count);
  }

  public void SetPluginsToSkip(List<LicensePlugin> pluginsToSkip)
  {
    LicensePlugin[] plugins = pluginsToSkip.ToArray();
    SetDisplayableLicenseDetailsPluginsToSkipWin32(plugins, pluginsToSkip.Count);
  }

  public void ForceUpdate()
  {
    ForceUpdateWin32();
  }

  public bool DeActivate()
  {
    return DeActivateWin32();
  }

  public ProxySettingsResult UpdateProxySettings(string address)
  {
    return UpdateProxySettings32(address);
  }

  public GenuineCheckResult IsLicenseGenuine(bool forceCheck)
  {
    return GetIsLicenseGenuineWin32(forceCheck);
  }

  public bool IsOperationAllowedOnFeature(LicenseFeature feature, LicenseOperation operation)
  {
    return OperationAllowedOnFeatureWin32(feature, operation);
  }

  public bool IsOperationAllowedOnPlugin(LicensePlugin plugin, PluginOperation operation)
  {
    return OperationAllowedOnPluginWin32(plugin, operation);
  }

  public bool CanShowFeature(LicenseFeature feature)
  {
    return ShowAllowedOnFeatureWin32(feature);
  }

  public bool CanShowPlugin(LicensePlugin plugin)
  {
    return ShowAllowedOnPluginWin32(plugin);
  }

  public Dictionary<String, String> GetDisplayablePrivileges()
  {
    IntPtr properties = GetDisplayablePrivilegesWin32();
    return ReadDisplayableDetails(properties);
  }

  public Dictionary<String, String> GetDisplayablePluginPrivileges()
  {
    IntPtr properties = GetDisplayablePluginPrivilegesWin32();
    return ReadDisplayableDetails(properties);
  }

  public Dictionary<String, String> GetDisplayableLicenseDetails()
  {
    IntPtr properties = GetDisplayableLicenseDetailsWin32();
    return ReadDisplayableDetails(properties);
  }

  /// <summary>
  /// Copies the native ANSI string into a managed string before freeing the native buffer, so the
  /// returned value does not depend on native memory.
  /// </summary>
  public String GetDisplayableBackdoorCode()
  {
    String result;
    IntPtr backdoorCode = GetDisplayableBackdoorCodeWin32();
    // PtrToStringAnsi yields null for a zero pointer, so a failed native call surfaces as
    // ContextMarshalException instead of a null result.
    if ((result = Marshal.PtrToStringAnsi(backdoorCode)) == null)
      throw new ContextMarshalException("");

    FreeDisplayableBackdoorCodeWin32(backdoorCode);
    return result;
  }

  public String GetDisplayablePluginBackdoorCode()
  {
    String result;
    IntPtr backdoorCode = GetDisplayablePluginBackdoorCodeWin32();
    if ((result = Marshal.PtrToStringAnsi(backdoorCode)) == null)
      throw new ContextMarshalException("");

    FreeDisplayableBackdoorCodeWin32(backdoorCode);
    return result;
  }

  /// <summary>
  /// Follows the same copy-then-free pattern as the backdoor-code getters, but releases the buffer
  /// with FreeOrderNumberWin32.
  /// </summary>
  public String GetOrderNumber()
  {
    String result;
    IntPtr orderNumber = GetOrderNumberWin32();
    if ((result = Marshal.PtrToStringAnsi(orderNumber)) == null)
      throw new ContextMarshalException("");

    FreeOrderNumberWin32(orderNumber);
    return result;
  }

  /// <summary>
  /// Converts a native DisplayableDetails block into a dictionary keyed by entry name. It frees the
  /// block with FreeDisplayableDetailsWin32 on success and before throwing when a structure cannot
  /// be read.
  /// </summary>
  private Dictionary<String, String> ReadDisplayableDetails(IntPtr pointer)
  {
    // PtrToStructure returns null for a zero pointer, which is the case handled just below.
    var propertiesStruct = Marshal.PtrToStructure(pointer, typeof(DisplayableDetails));
    if (propertiesStruct == null)
    {
      FreeDisplayableDetailsWin32(pointer);
      throw new ContextMarshalException("");
    }
    var properties = (DisplayableDetails)propertiesStruct;

    // Details points to NumberOfDetails DetailEntry structures stored one after another; a count
    // of 0 yields an empty dictionary.
    var numberOfDetails = properties.NumberOfDetails;
    var details = new Dictionary<String, String>();
    var currentPointer = properties.Details;
    for (var i = 0; i < numberOfDetails; i += 1)
    {
      var descriptionStruct = Marshal.PtrToStructure(currentPointer, typeof(DetailEntry));
      if (descriptionStruct == null)
      {
        FreeDisplayableDetailsWin32(pointer);
        throw new ContextMarshalException("");
      }
      var description = (DetailEntry)descriptionStruct;
      // Dictionary.Add throws ArgumentException if two entries share a Name, so entry names are
      // expected to be unique.
      details.Add(description.Name, description.Details);
      // Advances by the managed size of one DetailEntry. If that size were 16 bytes, entries would
      // be read at Details, Details+16 and Details+32 for a count of 3. ToInt64 keeps the
      // arithmetic correct in both 32-bit and 64-bit processes.
      currentPointer = (IntPtr)(currentPointer.ToInt64() + Marshal.SizeOf(typeof(DetailEntry)));
    }

    // The dictionary holds only managed strings copied from the entries, so freeing the native
    // block here does not affect the returned data.
    FreeDisplayableDetailsWin32(pointer);
    return details;
  }

  /// <summary>
  /// Invoked from native code through _eventHandler; the bool it receives is passed on unchanged
  /// inside ResultEventArgs.
  /// </summary>
  private void OnPrivilegesChanged(bool result)
  {
    // Reads the field once into a local, so a handler removed on another thread between the null
    // check and the call cannot cause a null invocation.
    var privilegesChanged = PrivilegesChanged;
    if (privilegesChanged == null)
      return;

    privilegesChanged(this, new ResultEventArgs(result));
  }
}
