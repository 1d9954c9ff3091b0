using System;
using System.IO;
using CommLayerInterface;
using Languages.Resources;
using WorkflowDataHandler;
using Xunit;
using static Languages.Languages;

namespace Tests.WorkflowDataHandler
{
    public class WorkflowFileValidatorTests
    {
        [Theory]
        [InlineData(true, true, false, true, false, nameof(WorkflowStrings.WorkflowFileValidator_MultipleDevicesConflictsWithVerifyWithoutCommissionAll))]
        [InlineData(true, false, true, false, false, nameof(WorkflowStrings.WorkflowFileValidator_MultipleDevicesConflictsWithSingleIdentify))]
        [InlineData(false, false, true, false, true, nameof(WorkflowStrings.WorkflowFileValidator_CommissionAllConflictsWithDaliFactoryNew))]
        [InlineData(true, true, true, true, false, null)]
        public void DaliRules(bool multipleDevices, bool verify, bool commissionAll, bool identifyAlways, bool factoryNew, string error)
        {
            var configuration = new WorkflowConfiguration
            {
                MultipleDeviceConfiguring = multipleDevices, WriteAndVerify = verify, CommissionAll = commissionAll,
                IdentifyAlways = identifyAlways, DaliFactoryNew = factoryNew
            };

            WorkflowFileValidatorStrategy.GetWorkflowFileValidator(CommType.DALI).ValidateWorkflowFileForProtocol(configuration);

            Assert.Equal(error == null, configuration.IsValid);
            Assert.Equal(error == null ? string.Empty : PrefixWithErrorNumber(WorkflowStrings.ResourceManager.GetString(error)), configuration.ErrorMessage);
        }

        [Fact]
        public void NfcAcceptsAnExistingOutputFolderReadFromTheFileAndFixesTheOptions()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "CalmeVio" + Guid.NewGuid().ToString("N"))).FullName;
            var file = Path.Combine(folder, "workflow.txt");
            File.WriteAllLines(file, new[] { "fileversion=1", "daliidentifyalways=true", "calmeviooutputlocation=" + folder });
            try
            {
                var parser = new WorkflowFileParser();
                parser.ParseWorkflowFile(file, CommType.PLC_NFC);
                var configuration = new WorkflowConfiguration
                {
                    IdentifyAlways = parser.IdentifyAlways, CalmeVioEnabled = parser.CalmeVioEnabled, CalmeVioOutputLocation = parser.CalmeVioOutputLocation
                };

                WorkflowFileValidatorStrategy.GetWorkflowFileValidator(CommType.PLC_NFC).ValidateWorkflowFileForProtocol(configuration);

                Assert.True(configuration.IsValid, configuration.ErrorMessage);
                Assert.True(configuration.WriteAndVerify && configuration.MultipleDeviceConfiguring && configuration.DaliFactoryNew
                            && configuration.CommissionAll && configuration.CheckDevicePresent);
                Assert.False(configuration.IdentifyAlways);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void NfcRejectsAMissingOutputFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "Missing" + Guid.NewGuid().ToString("N"));
            var configuration = new WorkflowConfiguration { CalmeVioEnabled = true, CalmeVioOutputLocation = folder };

            WorkflowFileValidatorStrategy.GetWorkflowFileValidator(CommType.PLC_NFC).ValidateWorkflowFileForProtocol(configuration);

            Assert.False(configuration.IsValid);
            Assert.Equal(string.Format(PrefixWithErrorNumber(WorkflowStrings.WorkflowFileValidator_CalmeVioPathDoesNotExist), folder), configuration.ErrorMessage);
        }

        [Fact]
        public void AnyOtherProtocolIsInvalid()
        {
            var configuration = new WorkflowConfiguration();

            WorkflowFileValidatorStrategy.GetWorkflowFileValidator(CommType.Ethernet).ValidateWorkflowFileForProtocol(configuration);

            Assert.False(configuration.IsValid);
            Assert.Equal(PrefixWithErrorNumber(WorkflowStrings.WorkflowFileValidator_InvalidProtocolProvided), configuration.ErrorMessage);
        }
    }
}
