/*
 * Stand-in for the native licence library PrivilegesWin32.dll (the host's licensing component,
 * bound by 066 LicenseManager and 086 LicenseActivator). It always refuses: no licence is
 * activated, no operation on a feature or plug-in is allowed, nothing may be shown, the licence is
 * not genuine, and there is no order number, backdoor code or displayable detail. Nothing creates,
 * activates or grants a licence, and no privilege change is ever reported.
 */
#include <stdlib.h>
#include <string.h>

typedef struct
{
    int NumberOfDetails;
    void *Details;
} DetailsList;

typedef void (*PrivilegesChangedCallback)(int result);

static int deactivatedByUser;

void CreateCliLicense(const char *guid) { (void)guid; }
void CreateWorkflowLicense(void) { }
void CreateEngineeringLicense(const char *guid) { (void)guid; }
void CreateDevelopmentLicense(const char *guid) { (void)guid; }
void DisposeLicense(void) { }

void DebugAddOperationOnFeatureWin32(int operation, int feature) { (void)operation; (void)feature; }
void DebugAddOperationOnPluginWin32(int operation, int plugin) { (void)operation; (void)plugin; }
void DebugActivateWin32(void) { }

void HookToPrivilegesChangedEventWin32(PrivilegesChangedCallback callback) { (void)callback; }
void UnHookToPrivilegesChangedEventWin32(PrivilegesChangedCallback callback) { (void)callback; }

char GetIsActivatedWin32(void) { return 0; }
char GetIsDeactivatedByUserWin32(void) { return (char)deactivatedByUser; }
void SetIsDeactivatedByUserWin32(int value) { deactivatedByUser = value != 0; }

void SetDisplayableLicenseDetailsFeaturesToSkipWin32(const int *features, int count) { (void)features; (void)count; }
void SetDisplayableLicenseDetailsPluginsToSkipWin32(const int *plugins, int count) { (void)plugins; (void)count; }

void ForceUpdateWin32(void) { }
int DeActivateWin32(void) { return 0; }
int UpdateProxySettings32(const char *address) { (void)address; return 0; }
int GetIsLicenseGenuineWin32(int forceCheck) { (void)forceCheck; return 0; }

char OperationAllowedOnFeatureWin32(int feature, int operation) { (void)feature; (void)operation; return 0; }
char OperationAllowedOnPluginWin32(int plugin, int operation) { (void)plugin; (void)operation; return 0; }
char ShowAllowedOnFeatureWin32(int feature) { (void)feature; return 0; }
char ShowAllowedOnPluginWin32(int plugin) { (void)plugin; return 0; }

static DetailsList *NoDetails(void)
{
    return calloc(1, sizeof(DetailsList));
}

DetailsList *GetDisplayablePrivilegesWin32(void) { return NoDetails(); }
DetailsList *GetDisplayablePluginPrivilegesWin32(void) { return NoDetails(); }
DetailsList *GetDisplayableLicenseDetailsWin32(void) { return NoDetails(); }

static char *NoText(void)
{
    return calloc(1, 1);
}

char *GetDisplayableBackdoorCodeWin32(void) { return NoText(); }
char *GetDisplayablePluginBackdoorCodeWin32(void) { return NoText(); }
char *GetOrderNumberWin32(void) { return NoText(); }

void FreeDisplayableDetailsWin32(DetailsList *properties) { free(properties); }
void FreeDisplayableBackdoorCodeWin32(char *backdoorCode) { free(backdoorCode); }
void FreeOrderNumberWin32(char *orderNumber) { free(orderNumber); }
