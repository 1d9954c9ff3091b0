using System;
using ActivitiesInterface;
using FeaturesHandler.Activity;
using MultiOneExpress.Factories;
using MultiOneExpress.Services.Views;
using MultiOneExpress.ViewModels;
using WorkflowActivities.Storage;
using Xunit;

namespace Tests.MultiOneExpress
{
    public class MainWindowViewModelTests
    {
        /// <summary>
        /// The page the window shows for each state of the workflow; an exit code left by an
        /// earlier run without a message is no error.
        /// </summary>
        [Theory]
        [InlineData(BasicUserAction.ReadWrite, "ChooseAction", ExitCode.Success, null, typeof(ChooseActionView))]
        [InlineData(BasicUserAction.Read, "AwaitUserToAcknowledgeResult", ExitCode.Failure, "", typeof(ChooseActionView))]
        [InlineData(BasicUserAction.Read, "WaitForDevice", ExitCode.Failure, "", typeof(WaitingForDeviceToReadView))]
        [InlineData(BasicUserAction.Start, "WaitForDevice", ExitCode.Success, "", typeof(WriteView))]
        [InlineData(BasicUserAction.Start, "WaitForDevice", ExitCode.InitializeNfcFailure, "12", typeof(WriteErrorView))]
        [InlineData(BasicUserAction.Read, "AwaitUserToAcknowledgeResult", ExitCode.Failure, "12", typeof(WriteErrorView))]
        public void EachStateGetsItsPage(BasicUserAction action, string step, ExitCode exitCode, string message, Type page)
        {
            var storage = new MultiOneExpressStorageFactory().GetMultiOneExpressStorage();
            storage.BasicUserAction = action;
            storage.LastExitCode = exitCode;
            storage.GuiMessage = message;
            storage.SetCurrentStep(step);

            Assert.Equal(page, MainWindowViewModel.GetPageType(storage));
        }

        /// <summary>
        /// The fields show what the read steps hand over as they finish (the read flow itself stops
        /// at a hidden value before), and Start then writes it.
        /// </summary>
        [Fact]
        public void AReadsValuesAreShown()
        {
            var storage = new MultiOneExpressStorageFactory().GetMultiOneExpressStorage();
            var window = new MainWindowViewModel(storage);
            storage.BasicUserAction = BasicUserAction.Read;

            ((IReadLanralinValueActivityContent)storage).ReadLanralinValue = 350;
            storage.SetCurrentStep(nameof(ReadLanralinValueActivityStep.LanralinValueSuccessfullyRead));
            ((IReadMinDimLevel1To10VActivityContent)storage).ReadLightLevel = 4;
            storage.SetCurrentStep(nameof(ReadMinDimLevel1To10VActivityStep.Completed));

            Assert.Equal("350", window.LanralinCurrent);
            Assert.Equal("4", window.MinDimLevel);
            Assert.Equal(350, storage.LanralinValueToWrite);
            Assert.Equal(4, storage.LightLevelToWrite);
        }

        /// <summary>
        /// While a run that ended well waits for the user to go on, the choice page says it is done.
        /// </summary>
        [Fact]
        public void ARunThatEndedWellSaysItIsDone()
        {
            var storage = new MultiOneExpressStorageFactory().GetMultiOneExpressStorage();
            var window = new MainWindowViewModel(storage);
            storage.LastExitCode = ExitCode.Success;
            storage.SetCurrentStep("AwaitUserToAcknowledgeResult");

            Assert.Equal("Done. Remove the product.", window.StatusDoneText);
        }

        /// <summary>
        /// An entry that is no whole number, or outside the range the feature's view model accepts,
        /// shows the range text and is not taken; an empty field writes nothing.
        /// </summary>
        [Fact]
        public void AnEntryOutOfRangeIsRefused()
        {
            var storage = new MultiOneExpressStorageFactory().GetMultiOneExpressStorage();
            var window = new MainWindowViewModel(storage) { LanralinCurrent = "350", MinDimLevel = "4" };

            window.LanralinCurrent = "70000";
            Assert.Equal(global::MultiOneExpress.Resources.Strings.RangeValueErrorMessage, window.FieldError);
            Assert.Equal(350, storage.LanralinValueToWrite);
            window.LanralinCurrent = string.Empty;
            window.MinDimLevel = "7";
            Assert.Equal(4, storage.LightLevelToWrite);
            window.MinDimLevel = "4.5";
            Assert.Equal(global::MultiOneExpress.Resources.Strings.RangeValueErrorMessage, window.FieldError);

            window.MinDimLevel = "6";
            Assert.Equal(string.Empty, window.FieldError);
            Assert.Null(storage.LanralinValueToWrite);
            Assert.Equal(6, storage.LightLevelToWrite);
        }
    }
}
