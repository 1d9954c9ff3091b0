/*
 * Holds the settings a workflow file yields and fixes the order of a parse. ParseWorkflowFile
 * first resets every property to false or an empty string, then hands off to the derived Parse, so
 * values from an earlier file never carry over into the next.
 */
using CommLayerInterface;
using Languages;

namespace WorkflowDataHandler
{
    public abstract class WorkflowFileParserBase
    {
        public bool WriteAndVerify { get; protected set; }
        public bool IdentifyAlways { get; protected set; }
        public bool MultipleDeviceConfiguring { get; protected set; }
        public bool CommissionAll { get; protected set; }
        public bool CheckDeviceModel { get; protected set; }
        public bool DaliFactoryNew { get; protected set; }
        public string CalmeVioOutputLocation { get; protected set; }
        public bool CalmeVioEnabled { get; protected set; }

        public bool CheckDevicePresent { get; protected set; }

        /// <summary>
        /// Unlike the flags above, these four have public setters, so code outside the parser
        /// hierarchy can change them; they are still reset on every parse.
        /// </summary>
        public bool AllMandatoryFieldsProvided { get; set; }
        public bool LabelDataPrinterEnable { get; set; }
        public string LabelDataPrinter { get; set; }
        public string LabelDataLabel { get; set; }

        protected abstract void Parse(string fileLocation, CommType commType);

        public void ParseWorkflowFile(string fileLocation, CommType commType)
        {
            ResetValues();
            Parse(fileLocation, commType);
        }
        private void ResetValues()
        {
            AllMandatoryFieldsProvided = false;
            LabelDataPrinterEnable = false;
            LabelDataPrinter = string.Empty;
            LabelDataLabel = string.Empty;
            IdentifyAlways = false;
            WriteAndVerify = false;
            CheckDeviceModel = false;
            CommissionAll = false;
            DaliFactoryNew = false;
            MultipleDeviceConfiguring = false;
            CheckDevicePresent = false;
            CalmeVioOutputLocation = string.Empty;
            CalmeVioEnabled = false;
        }
    }

}
