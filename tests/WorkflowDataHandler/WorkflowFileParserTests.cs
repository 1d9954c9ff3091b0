using System;
using System.IO;
using CommLayerInterface;
using WorkflowDataHandler;
using Xunit;

namespace Tests.WorkflowDataHandler
{
    public class WorkflowFileParserTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "WorkflowFile" + Guid.NewGuid().ToString("N"));

        public WorkflowFileParserTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string WriteFile(params string[] lines)
        {
            var path = Path.Combine(_folder, "workflow.txt");
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void ReadsEveryOptionAndSkipsCommentsAndBlankLines()
        {
            var output = Directory.CreateDirectory(Path.Combine(_folder, "Output")).FullName;
            var parser = new WorkflowFileParser();

            parser.ParseWorkflowFile(WriteFile("# options", "", "FileVersion=1", "DaliVerify = True ", "daliidentifyalways=true",
                "dalimultidevice=false", "dalicommissionall=true", "checkdevicemodel=true", "dalifactorynew=false",
                "dalicheckdevicepresent=true", "calmeviooutputlocation=" + output), CommType.DALI);

            Assert.True(parser.WriteAndVerify);
            Assert.True(parser.IdentifyAlways);
            Assert.False(parser.MultipleDeviceConfiguring);
            Assert.True(parser.CommissionAll);
            Assert.True(parser.CheckDeviceModel);
            Assert.False(parser.DaliFactoryNew);
            Assert.True(parser.CheckDevicePresent);
            Assert.True(parser.CalmeVioEnabled);
            Assert.Equal(output, parser.CalmeVioOutputLocation);
            Assert.True(parser.AllMandatoryFieldsProvided);
        }

        [Theory]
        [InlineData(CommType.DALI, false)]
        [InlineData(CommType.PLC_NFC, true)]
        public void MandatoryFieldsDependOnTheProtocol(CommType commType, bool allProvided)
        {
            var parser = new WorkflowFileParser();

            parser.ParseWorkflowFile(WriteFile("fileversion=1", "daliverify=true"), commType);

            Assert.Equal(allProvided, parser.AllMandatoryFieldsProvided);
        }

        [Theory]
        [InlineData("daliverify=true=false")]
        [InlineData("daliverify=")]
        [InlineData("daliverify=yes")]
        [InlineData("unknownkey=true")]
        [InlineData("daliverify=true", "daliverify=true")]
        public void RejectsABadFile(params string[] lines)
        {
            Assert.Throws<ArgumentException>(() => new WorkflowFileParser().ParseWorkflowFile(WriteFile(lines), CommType.DALI));
        }

        [Theory]
        [InlineData("missing.txt")]
        [InlineData("missing/workflow.txt")]
        public void RejectsAMissingFile(string name)
        {
            Assert.Throws<WorkflowFileParserException>(() => new WorkflowFileParser().ParseWorkflowFile(Path.Combine(_folder, name), CommType.DALI));
        }

        [Fact]
        public void ParsesAGoodFileAfterABadOne()
        {
            var parser = new WorkflowFileParser();
            Assert.Throws<ArgumentException>(() => parser.ParseWorkflowFile(WriteFile("daliverify=true", "unknownkey=true"), CommType.DALI));

            parser.ParseWorkflowFile(WriteFile("daliverify=true"), CommType.DALI);

            Assert.True(parser.WriteAndVerify);
        }
    }
}
