using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using ActivitiesInterface;
using FeatureGenerics;
using LblModule;
using Tests.FeaturesHandler;
using WorkflowActivities;
using WorkflowActivities.MultiOneExpress;
using WorkflowActivities.Storage;
using WorkflowActivities.Workflow;
using Xunit;
using ComponentStrings = Languages.Resources.ComponentStrings;

namespace Tests.WorkflowActivities
{
    /// <summary>
    /// The label and printer steps on a machine without printers, as CI is. The label module's
    /// hidden size table gives a label of no size, so it renders no image.
    /// </summary>
    [Collection("CommunicationManager")]
    public class LabelTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "labels-" + Guid.NewGuid().ToString("N"));

        private static readonly TestDevice Device = new TestDevice(null) { DisplayName = "Driver 42", Version = "2.1" };

        public void Dispose()
        {
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        private static IMessagePurpose Run(ActivitiesInterface.Activity activity)
        {
            IMessagePurpose purpose = null;
            activity.Done += (s, e) => purpose = e.Purpose;
            activity.Run();
            return purpose;
        }

        [Fact]
        public void ExpressLabel_IsMadeFromTheWrittenValues_AndNoImageComesOfTheHiddenSizes()
        {
            var storage = new MultiOneExpressStorage
            {
                WriteDevice = Device, LanralinValueToWrite = 350, LightLevelToWrite = 10, LabelPrintingEnablePrinter = true,
                LabelPrintingPrintLanralinCurrent = true, LabelPrintingPrintMinDimLevel = false, LabelPrintingPrintDate = true
            };

            Assert.IsType<FailurePurpose>(Run(new ExpressGenerateLabelImageActivity(storage, false)));

            Assert.Equal("Driver 42", storage.LabelData[LabelContentItem.Line1]);
            Assert.Equal("350 " + FeatureGenericStrings.ViewModel_MilliAmpere, storage.LabelData[LabelContentItem.Line2]);
            Assert.False(storage.LabelData.ContainsKey(LabelContentItem.Line3));
            Assert.Equal(DateTime.Now.ToShortDateString(), storage.LabelData[LabelContentItem.Line4]);
            Assert.Null(storage.LabelImage);
            Assert.Equal(((int)ErrorCode.DeviceLayerError).ToString(), storage.GuiMessage);
        }

        [Fact]
        public void LabelData_IsExportedToTheFolder_ThenNoImageComesOfTheHiddenSizes()
        {
            Directory.CreateDirectory(_folder);
            var storage = new WorkflowStorage
            {
                WriteDevice = Device, LabelDataEnabled = true, LabelPrintingEnablePrinter = true,
                LabelDataFolder = _folder, SpecificLabelData = "Batch 7"
            };

            Assert.IsType<SuccessPurpose>(Run(new GenerateAndExportLabelDataActivity(storage, false)));

            var lines = File.ReadAllLines(Assert.Single(Directory.GetFiles(_folder, "*.csv")));
            Assert.Equal("Line1,Line2,Line3,Line4,", lines[0]);
            Assert.Equal("Driver 42,2.1," + DateTime.Now.ToShortDateString() + ",Batch 7,", lines[2]);

            Assert.IsType<FailurePurpose>(Run(new WorkflowGenerateLabelImageActivity(storage, false)));
            Assert.Equal(global::Languages.Languages.PrefixWithErrorNumber(ComponentStrings.GenerateLabelImageActivity_LabelCannotBeCreated), storage.GuiMessage);
        }

        [Theory]
        [InlineData(false, true, "WorkflowCore_Activity_GenerateAndExportLabelDataActivity_UnableToGenerateLabelData")]
        [InlineData(true, false, "WorkflowCore_Activity_GenerateAndExportLabelDataActivity_UnableToExportLabelData")]
        public void LabelData_FailsWithoutADeviceOrAFolder(bool device, bool folder, string message)
        {
            var storage = new WorkflowStorage { WriteDevice = device ? Device : null, LabelDataEnabled = true, LabelDataFolder = folder ? Path.GetTempPath() : _folder };

            Assert.IsType<FailurePurpose>(Run(new GenerateAndExportLabelDataActivity(storage, false)));

            Assert.Equal(global::Languages.Languages.PrefixWithErrorNumber(ComponentStrings.ResourceManager.GetString(message)), storage.GuiMessage);
            Assert.Equal(ExitCode.Failure, storage.LastExitCode);
        }

        public static TheoryData<Func<MultiOneExpressStorage, ActivitiesInterface.Activity>, ErrorCode> PrinterSteps =>
            new TheoryData<Func<MultiOneExpressStorage, ActivitiesInterface.Activity>, ErrorCode>
            {
                { s => new SelectDefaultPrinterActivity(s, false), ErrorCode.SpecificErrorNoDefaultPrinter },
                { s => new ValidateDirectPrinterActivity(s, false), ErrorCode.SpecificErrorPrinterNotConnected },
                { s => new PrintingActivity(s, false), ErrorCode.PrintingError },
            };

        [Theory]
        [MemberData(nameof(PrinterSteps))]
        public void PrinterSteps_FailWithoutAPrinter_AndPassWhenLabelPrintingIsOff(Func<MultiOneExpressStorage, ActivitiesInterface.Activity> step, ErrorCode error)
        {
            var storage = new MultiOneExpressStorage { LabelPrintingEnablePrinter = true, LabelDataPrinter = "Label printer" };

            Assert.IsType<FailurePurpose>(Run(step(storage)));
            Assert.Equal(((int)error).ToString(), storage.GuiMessage);

            storage = new MultiOneExpressStorage { LabelPrintingEnablePrinter = false };
            Assert.IsType<SuccessPurpose>(Run(step(storage)));
            Assert.Null(storage.GuiMessage);
        }

        [Theory]
        [InlineData(UserAction.FailureOk, typeof(SuccessPurpose))]
        [InlineData(UserAction.Cancel, typeof(CancelPurpose))]
        public void SpecificLabelData_WaitsForTheUsersAnswer(UserAction answer, Type outcome)
        {
            var storage = new WorkflowStorage();
            var activity = new AddSpecificLabelDataActivity(storage, true);
            var done = new BlockingCollection<IMessagePurpose>();
            activity.Done += (s, e) => done.Add(e.Purpose);
            Task.Run(() => activity.Run());
            Assert.False(done.TryTake(out _, 200));

            IMessagePurpose purpose;
            while (!done.TryTake(out purpose, 50))
                storage.UserAction = answer;

            Assert.IsType(outcome, purpose);
        }
    }
}
