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
