namespace PrivilegesWrapper
{
  /// <summary>
  /// The program's entry to the native licence library, through the binding the features handler
  /// uses to ask it.
  /// </summary>
  internal static class PrivilegesInterfaceWrapper
  {
    internal static void CreateWorkflowLicense()
    {
      LicenseManager.CreateWorkflowLicense();
    }
  }
}
