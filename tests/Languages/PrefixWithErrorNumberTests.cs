using Languages.Resources;
using Xunit;
using static Languages.Languages;

namespace Tests.Languages
{
    public class PrefixWithErrorNumberTests
    {
        public static TheoryData<string, int> KnownErrors => new TheoryData<string, int>
        {
            { ComponentStrings.DeviceLayer_Activity_CheckIfDevicePresentActivity_NoDeviceFound, 100 },
            { ComponentStrings.PrintingActivity_PrintingErrorOccurred, 253 },
            { WorkflowStrings.DataLoggingView_AppdingToFileFailed, 203 },
            { WorkflowStrings.WorkflowConfigurator_SelectedPrinterIsNotInstalled, 350 },
            { MultiOneBasicStrings.MultipleSupportedInterfacesConnected, 312 },
        };

        [Theory]
        [MemberData(nameof(KnownErrors))]
        public void NumbersAKnownErrorText(string text, int number)
        {
            Assert.Equal("(" + number + ") " + text, PrefixWithErrorNumber(text));
        }

        [Theory]
        [InlineData("Some other text")]
        [InlineData("")]
        public void LeavesAnyOtherTextAsItIs(string text)
        {
            Assert.Equal(text, PrefixWithErrorNumber(text));
        }
    }
}
