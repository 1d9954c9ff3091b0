using System;
using ActivitiesInterface;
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
    }
}
