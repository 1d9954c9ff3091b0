/*
 * Forwards workflow license creation to the privileges wrapper.
 */
using PrivilegesWrapper;

namespace MultiOneExpress.Factories
{
  public static class MultiOneExpressLicenseFactory
  {
    public static void CreateLicense()
    {
      PrivilegesInterfaceWrapper.CreateWorkflowLicense();
    }
  }
}
