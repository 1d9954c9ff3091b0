/*
 * Holds workflow settings and validation results as plain auto-properties with no logic, so unset
 * flags read false and unset strings read null.
 */
namespace WorkflowDataHandler
{
    public class WorkflowConfiguration
    {
        public bool IdentifyAlways { get; set; }
        public bool MultipleDeviceConfiguring { get; set; }
        public bool WriteAndVerify { get; set; }
        /// <summary>
        /// IsValid, AllMandatoryFieldsProvided and ErrorMessage are set independently, and nothing
        /// here keeps them consistent.
        /// </summary>
        public bool IsValid { get; set; }
        public bool AllMandatoryFieldsProvided { get; set; }
        public string ErrorMessage { get; set; }
        public bool IgnoreWarnings { get; set; }
        public bool CommissionAll { get; set; }
        public bool CheckDeviceModel { get; set; }
        public bool DaliFactoryNew { get; set; }
        public string CalmeVioOutputLocation { get; set; }
        public bool CalmeVioEnabled { get; set; }
        public bool CheckDevicePresent { get; set; }
    }
}
