using ActivitiesInterface;
using Languages.Resources;
using MultiOneExpress;
using Xunit;

namespace Tests.MultiOneExpress
{
    public class ErrorCodeToTextMapperTests
    {
        private static string Code(ErrorCode code)
        {
            return ((int)code).ToString();
        }

        [Fact]
        public void AKnownCodeGivesItsTextWithTheCodeFilledIn()
        {
            string code = Code(ErrorCode.PrintingError);

            Assert.Equal(string.Format(MultiOneExpressStrings.PrintingActivity_PrintingErrorOccurred, code),
                ErrorCodeToTextMapper.GetErrorTextForErrorCode(code));
            Assert.Contains(code, ErrorCodeToTextMapper.GetErrorTextForErrorCode(code, null));
        }

        [Fact]
        public void ATextFlaggedPlainIsNotFormattedAndParametersFillAFormattedText()
        {
            Assert.Equal(MultiOneExpressStrings.PrepareBasicSystemActivity_PolicyError,
                ErrorCodeToTextMapper.GetErrorTextForErrorCode(Code(ErrorCode.FailedPolicyError)));
            Assert.Equal(string.Format(MultiOneExpressStrings.FailedToWriteTheProduct_RemoveAndStartAgain, "X"),
                ErrorCodeToTextMapper.GetErrorTextForErrorCode(Code(ErrorCode.FailedToWriteDevice), new object[] { "X" }));
        }

        /// <summary>
        /// A feature step leaves the number of its exit code as the message.
        /// </summary>
        [Fact]
        public void AFeatureStepsExitCodeGivesItsText()
        {
            string code = ((int)ExitCode.LanralinFeatureNotIncluded).ToString();

            Assert.Equal(string.Format(MultiOneExpressStrings.ReadLanralinValueActivity_CreateLanralinFeatureActivity_DeviceDoesNotContainLanralinFeature, code),
                ErrorCodeToTextMapper.GetErrorTextForErrorCode(code));
        }

        [Theory]
        [InlineData("abc")]
        [InlineData("99999")]
        [InlineData(null)]
        public void AnUnknownCodeIsPassedThrough(string code)
        {
            Assert.Equal(code, ErrorCodeToTextMapper.GetErrorTextForErrorCode(code));
            Assert.Equal(code, ErrorCodeToTextMapper.GetErrorTextForErrorCode(code, new object[] { "X" }));
        }
    }
}
