/*
 * Wraps a native privileges library through P/Invoke so managed code can create licenses, query
 * activation state and per-feature or per-plugin permissions, and read displayable details. The
 * constructor registers a managed callback with the native side, and the finalizer unregisters it.
 * Native change notifications come back through that callback as the PrivilegeStateChanged event.
 * Queries that return native memory copy it into managed strings or dictionaries and then release
 * it with the matching native free function, so the managed caller never holds a native pointer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

/// <summary>
/// Derives from DevicePrivileges and answers that base class's feature checks
/// (IsOperationAllowedOnFeature, IsCreateFeatureButtonAllowed) from the native library rather than
/// from managed state.
/// </summary>
internal class LicenseManager : DevicePrivileges 
{
    #region Win32 method declarations

    // ========================================================================
    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void CreateCliLicense(string guid);

    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void CreateWorkflowLicense();

    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void CreateEngineeringLicense(string guid);

    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void CreateDevelopmentLicense(string guid);

    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void DisposeLicense();

    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void DebugAddOperationOnFeatureWin32(FeatureOperation operation, Feature2 feature);

    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void DebugAddOperationOnPluginWin32(PluginOperation operation, Plugin plugin);

    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void DebugActivateWin32();
    // ========================================================================

    #region HookToPrivilegesChangedEventWin32
    
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void PrivilegesChangedCallback(bool result);

    /// <summary>
    /// Registers the callback as a Cdecl function pointer; the delegate passed here must stay
    /// reachable for as long as the native side may call it, which is why the instance is kept in
    /// _eventHandler.
    /// </summary>
    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void HookToPrivilegesChangedEventWin32 (PrivilegesChangedCallback func);

    /// <summary>
    /// Receives the same delegate instance that was hooked, so the native side can match it to the
    /// registration.
    /// </summary>
    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void UnHookToPrivilegesChangedEventWin32 (PrivilegesChangedCallback func);
    
    #endregion

    // ===================== Raising properties through FFI ========================
    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs (UnmanagedType.I1)]
    private static extern bool GetIsActivatedWin32();

    /// <summary>
    /// Like GetIsActivatedWin32, the bool result is marshalled as a single byte (I1) instead of the
    /// default four-byte Win32 BOOL.
    /// </summary>
    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs (UnmanagedType.I1)]
    private static extern bool GetIsDeactivatedByUserWin32();

    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void SetIsDeactivatedByUserWin32(bool value);
    // ========================================================================

    // ========================================================================
    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void SetDisplayableLicenseDetailsFeaturesToSkipWin32(Feature2[] features, int numberOfFeaturesToSkip);

    /// <summary>
    /// The array and its length travel separately because a plain C pointer carries no length;
    /// callers pass the list count.
    /// </summary>
    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void SetDisplayableLicenseDetailsPluginsToSkipWin32(Plugin[] plugins, int numberOfPluginsToSkip);
    // ========================================================================

    // ========================================================================
    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void ForceUpdateWin32();

    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern bool DeActivateWin32();

    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern ProxyUpdateResult UpdateProxySettings32 (string address);

    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern LicenseGenuineResult GetIsLicenseGenuineWin32 (bool forceCheck);
    // ========================================================================

    // ========================================================================
    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs (UnmanagedType.I1)]
    private static extern bool OperationAllowedOnFeatureWin32(Feature2 feature, FeatureOperation operation);

    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs (UnmanagedType.I1)]
    private static extern bool OperationAllowedOnPluginWin32(Plugin plugin, PluginOperation operation);

    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs (UnmanagedType.I1)]
    private static extern bool ShowAllowedOnFeatureWin32 (Feature2 feature);

    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs (UnmanagedType.I1)]
    private static extern bool ShowAllowedOnPluginWin32 (Plugin plugin);
    // ========================================================================

    // ========================================================================
    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GetDisplayablePrivilegesWin32();

    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GetDisplayablePluginPrivilegesWin32();

    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GetDisplayableLicenseDetailsWin32(); 

    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    private static extern IntPtr GetDisplayableBackdoorCodeWin32(); 
    
    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    private static extern IntPtr GetDisplayablePluginBackdoorCodeWin32 (); 
    
    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GetOrderNumberWin32();

    /// <summary>
    /// Releases the block behind any of the three detail-list pointers; FromPointerToDictionary
    /// calls it once per list, including on its error paths.
    /// </summary>
    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void FreeDisplayableDetailsWin32(IntPtr properties);

    /// <summary>
    /// Used for both the feature and the plugin backdoor code strings.
    /// </summary>
    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void FreeDisplayableBackdoorCodeWin32(IntPtr backdoorCode);
    
    /// <summary>
    /// Each native getter's pointer is released by its own free function; mixing them up would hand
    /// memory to the wrong deallocator.
    /// </summary>
    [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void FreeOrderNumberWin32(IntPtr orderNumber);
    
    #endregion

    #region Constructor / Destructor
    /// <summary>
    /// The delegate is stored in a readonly field before hooking so it stays alive with this
    /// object; a temporary delegate could be collected while native code still holds its function
    /// pointer.
    /// </summary>
    internal LicenseManager ()
    {
        // Contruct event handler
        _eventHandler = OnPrivilegesWin32ChangedEvent;

        // Register handle to event handler
        HookToPrivilegesChangedEventWin32 (_eventHandler);
    }

    /// <summary>
    /// Runs on the finalizer thread when the object is collected; there is no Dispose here, so the
    /// native hook stays registered until then.
    /// </summary>
    ~LicenseManager ()
    {
        // Unregister handle to event handler
        UnHookToPrivilegesChangedEventWin32 (_eventHandler);
    }
    #endregion

    #region Properties

    /// <summary>
    /// Raised from OnPrivilegesWin32ChangedEvent on whatever thread the native library uses to
    /// invoke the callback, so subscribers may need to marshal to a UI thread.
    /// </summary>
    public event EventHandler<BoolResultEventArgs> PrivilegeStateChanged;

    /// <summary>
    /// Each read calls into the native library; nothing is cached on the managed side.
    /// </summary>
    public bool IsActivated => GetIsActivatedWin32();

    public bool IsDeactivatedByUser
    {
        get => GetIsDeactivatedByUserWin32();
        set => SetIsDeactivatedByUserWin32(value); 
    }
    #endregion

    #region Methods
    /// <summary>
    /// A null list throws NullReferenceException at ToArray before any native call; an empty list
    /// sends a zero-length array with count 0.
    /// </summary>
    public void SetSkippedFeatures(List<Feature2> featuresToSkip)
    {
        Feature2[] featuresToSkipArray = featuresToSkip.ToArray();
        SetDisplayableLicenseDetailsFeaturesToSkipWin32(featuresToSkipArray, featuresToSkip.Count);
    }

    /// <summary>
    /// Same contract as SetSkippedFeatures, applied to plugins.
    /// </summary>
    public void SetSkippedPlugins(List<Plugin> pluginsToSkip)
    {
        Plugin[] pluginsToSkipArray = pluginsToSkip.ToArray();
        SetDisplayableLicenseDetailsPluginsToSkipWin32(pluginsToSkipArray, pluginsToSkip.Count);
    }

    public void ForceUpdate()
    {
        ForceUpdateWin32();
    }

    public bool DeActivate()
    {
        return DeActivateWin32();
    }

    public ProxyUpdateResult UpdateProxySettingsAndRetrieveResults (string address)
    {
        return UpdateProxySettings32 (address);
    }

    public LicenseGenuineResult GetIsLicenseGenuine (bool forceCheck)
    {
        return GetIsLicenseGenuineWin32 (forceCheck);
    }

    /// <summary>
    /// Overrides the base check by delegating directly to the native answer; note the native
    /// function takes the feature before the operation.
    /// </summary>
    public override bool IsOperationAllowedOnFeature(Feature2 feature, FeatureOperation operation)
    {
        return OperationAllowedOnFeatureWin32(feature, operation);
    }

    public bool IsOperationAllowedOnPlugin(Plugin plugin, PluginOperation operation)
    {
        return OperationAllowedOnPluginWin32(plugin, operation);
    }

    /// <summary>
    /// The base "create button" decision maps onto the native show-allowed check for the feature.
    /// </summary>
    public override bool IsCreateFeatureButtonAllowed(Feature2 feature)
    {
        return ShowAllowedOnFeatureWin32(feature);
    }

    public bool ShowPluginAllowed(Plugin plugin)
    {
        return ShowAllowedOnPluginWin32(plugin);
    }

    /// <summary>
    /// Returns a new dictionary each call; the native list is freed inside FromPointerToDictionary
    /// before this returns.
    /// </summary>
    public Dictionary<string, string> GetDisplayablePrivileges()
    {
        IntPtr pointer = GetDisplayablePrivilegesWin32(); 
        return FromPointerToDictionary (pointer);
    }

    public Dictionary<string, string> GetDisplayablePluginPrivileges()
    {
        IntPtr pointer = GetDisplayablePluginPrivilegesWin32();
        return FromPointerToDictionary (pointer);
    }

    public Dictionary<string, string> GetDisplayableLicenseDetails()
    {
        IntPtr pointer = GetDisplayableLicenseDetailsWin32(); 
        return FromPointerToDictionary (pointer);
    }

    /// <summary>
    /// The finally block frees the native string even if copying it throws, and the managed copy is
    /// made before the free, so the returned string does not depend on native memory.
    /// </summary>
    public String GetDisplayableBackdoorCode()
    {
        String backdoorCode; 
        IntPtr pointer = GetDisplayableBackdoorCodeWin32(); 

        try
        {
            backdoorCode = Marshal.PtrToStringAnsi (pointer); 
        }
        finally 
        {
            FreeDisplayableBackdoorCodeWin32 (pointer); 
        }

        // PtrToStringAnsi yields null when the pointer is zero; that case is turned into an
        // exception after the free has already run.
        if (backdoorCode == null)
        {
            throw new ContextMarshalException ("GetDisplayableBackdoorCode() returned a string<null>, this should never happen!"); 
        }

        return backdoorCode; 
    }

    /// <summary>
    /// Same pattern as GetDisplayableBackdoorCode, sharing its free function and its error message.
    /// </summary>
    public String GetDisplayablePluginBackdoorCode()
    {
        String backdoorCode;
        IntPtr pointer = GetDisplayablePluginBackdoorCodeWin32();

        try
        {
            backdoorCode = Marshal.PtrToStringAnsi (pointer);
        }
        finally 
        {
            FreeDisplayableBackdoorCodeWin32 (pointer);
        }

        if (backdoorCode == null)
        {
            throw new ContextMarshalException ("GetDisplayableBackdoorCode() returned a string<null>, this should never happen!"); 
        }

        return backdoorCode; 
    }

    /// <summary>
    /// Same copy-then-free pattern, but released through FreeOrderNumberWin32.
    /// </summary>
    public String GetOrderNumber()
    {
        String orderNumber;
        IntPtr pointer = GetOrderNumberWin32();

        try
        {
            orderNumber = Marshal.PtrToStringAnsi (pointer);
        }
        finally
        {
            FreeOrderNumberWin32 (pointer); 
        }

        if (orderNumber == null)
        {
            throw new ContextMarshalException ("GetDisplayableLicenseNumber() returned a string<null>, this should never happen!"); 
        }

        return orderNumber; 
    }

    /// <summary>
    /// Reads a header holding an entry count and a pointer to a contiguous array of
    /// NativeDetailEntry structs, copies each Name/Details pair into a dictionary, and frees the
    /// whole native list once at the end or before throwing on a null read.
    /// </summary>
    private Dictionary<string, string> FromPointerToDictionary (IntPtr pointer)
    {
        object n = Marshal.PtrToStructure (pointer, typeof (NativeDetailsList));
        // Frees before throwing so a failed read does not leave the native list allocated.
        if (n == null)
        {
            FreeDisplayableDetailsWin32 (pointer);
            throw new ContextMarshalException ("Could not cast pointer to LicenseManager type!");
        }
        NativeDetailsList win32Properties = (NativeDetailsList)n;

        // A count of zero or less skips the loop and yields an empty dictionary, but the list is
        // still freed below.
        int totalNumberOfDetails = win32Properties.NumberOfDetails;
        IntPtr iterationPointer = win32Properties.Details;

        int numberOfPropertiesProcessed = 0;
        var dictionary = new Dictionary<string, string>();
        while (numberOfPropertiesProcessed < totalNumberOfDetails)
        {
            object theNext = Marshal.PtrToStructure (iterationPointer, typeof (NativeDetailEntry));
            if (theNext == null)
            {
                FreeDisplayableDetailsWin32 (pointer);
                throw new ContextMarshalException ("Could not cast pointer to LicenseManager type!"); 
            }

            NativeDetailEntry win32Property = (NativeDetailEntry)theNext;

            // Add throws ArgumentException if two entries share a Name, so names in one list are
            // expected to be unique.
            dictionary.Add (win32Property.Name, win32Property.Details);

            // Steps by the marshalled entry size: with three 16-byte entries starting at address
            // A, the reads land at A, A+16 and A+32. ToInt64 keeps the addition in 64 bits on both
            // 32- and 64-bit processes.
            iterationPointer = (IntPtr) (iterationPointer.ToInt64() + Marshal.SizeOf (typeof (NativeDetailEntry)));
            numberOfPropertiesProcessed += 1;
        }

        // Only the list pointer is freed; the entries were copied into managed strings, so none of
        // them are touched after this.
        FreeDisplayableDetailsWin32 (pointer);

        return dictionary;
    }
    #endregion

    #region Event handling user methods

    /// <summary>
    /// Target of the native callback; it forwards the native result unchanged as
    /// BoolResultEventArgs.
    /// </summary>
    private void OnPrivilegesWin32ChangedEvent (bool result)
    {
        // Copying the event to a local means an unsubscribe on another thread between the null
        // check and Invoke cannot cause a NullReferenceException.
        var handler = PrivilegeStateChanged;
        handler?.Invoke (this, new BoolResultEventArgs (result));
    }

    /// <summary>
    /// Holds the one delegate instance given to both the hook and the unhook calls, and keeps it
    /// from being garbage collected while registered.
    /// </summary>
    private readonly PrivilegesChangedCallback _eventHandler;
    #endregion
}
