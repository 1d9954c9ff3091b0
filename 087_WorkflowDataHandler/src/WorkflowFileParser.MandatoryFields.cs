using CommLayerInterface;
using System.Linq;

namespace WorkflowDataHandler
{
    public partial class WorkflowFileParser
    {
        /// <summary>
        /// Every workflow file states its version; a DALI workflow also states its DALI options.
        /// </summary>
        private void ValidateMandatoryFields(CommType commType)
        {
            string[] mandatoryFields = commType == CommType.DALI
                ? new[] { VERSION, VERIFY, IDENTIFY_ALWAYS, MULTIPLE_DEVICE_CONFIGURING, COMMISSION_ALL }
                : new[] { VERSION };

            AllMandatoryFieldsProvided = mandatoryFields.All(_settings.ContainsKey);
        }
    }
}
