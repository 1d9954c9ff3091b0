using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ActivitiesExecutor;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using MultiOneExpress;
using MultiOneExpress.Factories;
using MultiOneExpress.Services.Views;
using MultiOneExpress.ViewModels;
using NfcCommunication;
using NfcReaderLibrary;
using StateMachineHandler;
using WorkflowActivities.Storage;
using Xunit;

namespace Tests.MultiOneExpress
{
    /// <summary>
    /// The executors the program chains, as its start builds them, over the NFC stand-in reader.
    /// </summary>
    [Collection("CommunicationManager")]
    public class ExecutorChainTests : IDisposable
    {
        private readonly ICommunicationManager _manager = CommunicationManager.Instance;
        private readonly MultiOneExpressStorage _storage = new MultiOneExpressStorageFactory().GetMultiOneExpressStorage();

        public ExecutorChainTests()
        {
            Assert.True(global::DatabaseHandler.DatabaseHandler.ValidateDatabaseConnections());
            ReaderLibrary.Reset();
            ReaderLibrary.Readers.Add(new SimulatedReader("R1", "CR95HF"));
            _manager.InitProtocol(CommType.Nfc, NfcCommunicationFactory.CreateNfcCommHandler());
        }

        public void Dispose()
        {
            // The device layer keeps the driver a run identified; later tests start without it.
            _manager.SwitchToProtocol(CommType.Nfc);
            _storage.DevLayer.ClearDevices();
            _manager.StopServices();
            ReaderLibrary.Reset();
        }

        /// <summary>
        /// Starts the executor and gives the reason it ends with; until then answer is called
        /// with the trace of the steps run so far.
        /// </summary>
        private static ExecutionDone Run(WorkflowExecutor executor, Action<string> answer)
        {
            var done = new BlockingCollection<ExecutionDone>();
            executor.Done += (s, e) => done.Add(e.ExectionDoneReason);
            executor.Start();
            ExecutionDone reason;
            for (var i = 0; !done.TryTake(out reason, 50); i++)
            {
                Assert.True(i < 600, "the run did not end");
                answer(executor.ActivityTrace);
            }
            return reason;
        }

        [Theory]
        [InlineData(BasicUserAction.Initialize, "SelectDefaultPrinter", "ValidateDirectPrinter")]
        [InlineData(BasicUserAction.Read, "PrepareSystem", "WaitForDeviceToRead")]
        [InlineData(BasicUserAction.Start, "PrepareSystem", "WaitForDeviceToStart")]
        [InlineData(BasicUserAction.ReadWrite, "PrepareSystem", "ChooseAction")]
        public void EachActionGetsItsFlow(BasicUserAction action, string first, string second)
        {
            var machine = new StateMachineFactory(action).GetStateMachine(_storage, true, false);

            Assert.Equal(first, machine.StartActivity.ActivityId);
            Assert.Equal(second, machine.GetNextActivity(first, TransitionType.Success).ActivityId);
        }

        [Fact]
        public void TheFirstRunCompletesAndTheReasonIsHandedToTheNextRun()
        {
            var factory = new ExecutorFactory();
            _storage.BasicUserAction = BasicUserAction.ReadWrite;

            var first = factory.GetExecutor(_storage, true);
            Assert.IsType<WorkflowInitializeExecutor>(first);
            var reason = Run(first, trace => _storage.UserAction = UserAction.Abort);
            Assert.Equal(ExecutionDone.Completed, reason);

            // The preparation's user chooses to read; the run ends with the reason handed on, and
            // the next executor is the read flow's.
            var next = factory.GetExecutor(_storage, false, ExecutionDone.Cancel);
            Assert.Equal(ExecutionDone.Cancel, Run(next, trace =>
            {
                _storage.BasicUserAction = BasicUserAction.Read;
                _storage.UserAction = UserAction.Skip;
            }));
            Assert.Equal(BasicUserAction.Read, _storage.BasicUserAction);
        }

        [Theory]
        [InlineData(BasicUserAction.Read)]
        [InlineData(BasicUserAction.Start)]
        public void TheUsersChoiceEndsTheFirstRunWithThatAction(BasicUserAction action)
        {
            _storage.BasicUserAction = BasicUserAction.ReadWrite;
            var choose = action == BasicUserAction.Read
                ? new ReadViewModel(_storage, true, string.Empty, true).ReadCommand
                : new MainWindowViewModel(_storage).StartCommand;

            var first = new ExecutorFactory().GetExecutor(_storage, true);
            Assert.Equal(ExecutionDone.Completed, Run(first, trace =>
            {
                if (trace.Contains("ChooseAction"))
                    choose.Execute(null);
            }));
            Assert.Equal(action, _storage.BasicUserAction);
            Assert.Equal(ExitCode.Success, _storage.LastExitCode);
        }

        /// <summary>
        /// With no reader the preparation's error stays shown until the user answers Stop; once the
        /// reader is plugged in, the next preparation waits for the user's choice and the window
        /// offers it.
        /// </summary>
        [Fact]
        public void AfterAFailedPreparationTheNextOneOffersTheChoice()
        {
            ReaderLibrary.Readers.Clear();
            var window = new MainWindowViewModel(_storage);
            _storage.BasicUserAction = BasicUserAction.ReadWrite;
            var factory = new ExecutorFactory();

            Run(factory.GetExecutor(_storage, true), trace =>
            {
                if (MainWindowViewModel.GetPageType(_storage) != typeof(WriteErrorView))
                    return;
                if (ReaderLibrary.Readers.Count == 0)
                    ReaderLibrary.Readers.Add(new SimulatedReader("R1", "CR95HF"));
                window.StopCommand.Execute(null);
            });

            Type page = null;
            Run(factory.GetExecutor(_storage, false, ExecutionDone.Completed), trace =>
            {
                if (_storage.CurrentActivityStep != "ChooseAction")
                    return;
                page = MainWindowViewModel.GetPageType(_storage);
                window.StartCommand.Execute(null);
            });
            Assert.Equal(typeof(ChooseActionView), page);
            Assert.Equal(ExitCode.Success, _storage.LastExitCode);
        }

        /// <summary>
        /// Each preparation finds whether the reader is plugged in, and the window is told.
        /// </summary>
        [Fact]
        public void TheConnectionStatusFollowsTheReader()
        {
            var window = new MainWindowViewModel(_storage);
            var told = new List<string>();
            window.PropertyChanged += (s, e) => told.Add(e.PropertyName);
            _storage.BasicUserAction = BasicUserAction.ReadWrite;
            var factory = new ExecutorFactory();
            Assert.Equal(global::MultiOneExpress.Resources.Strings.MainViewModel_NotConnected, window.ConnectionStatus);

            string status = null;
            Run(factory.GetExecutor(_storage, true), trace =>
            {
                if (_storage.CurrentActivityStep != "ChooseAction")
                    return;
                status = window.ConnectionStatus;
                window.StartCommand.Execute(null);
            });
            Assert.Equal(global::MultiOneExpress.Resources.Strings.MainViewModel_Connected, status);
            Assert.Contains(nameof(MainWindowViewModel.ConnectionStatus), told);

            // Unplugged, the start flow's preparation fails.
            ReaderLibrary.Readers.Clear();
            told.Clear();
            Run(factory.GetExecutor(_storage, false, ExecutionDone.Completed), trace => window.StopCommand.Execute(null));
            Assert.Equal(global::MultiOneExpress.Resources.Strings.MainViewModel_NotConnected, window.ConnectionStatus);
            Assert.Contains(nameof(MainWindowViewModel.ConnectionStatus), told);
        }

        /// <summary>
        /// Puts a tag in the field whose header carries the catalogue's device id 4, the NFC LED
        /// driver.
        /// </summary>
        private static void PutTagInField()
        {
            var tag = new byte[320];
            foreach (var field in new Dictionary<int, byte> { [1] = 1, [3] = 1, [6] = 254, [7] = 1, [8] = 7, [86] = 304 / 4, [96] = 19, [100] = 3 })
                tag[128 + field.Key] = field.Value;
            ReaderLibrary.Tag = tag;
            ReaderLibrary.TagUid = "04A1B2C3D4E5F6";
        }

        /// <summary>
        /// What the user enters reaches the storage, and Start with a tag in the field builds the
        /// features to write instead of ending with nothing to write. (The run then stops at the
        /// feature types' hidden column names, as the README says.)
        /// </summary>
        [Fact]
        public void WhatTheFieldsTakeIsWhatStartWrites()
        {
            PutTagInField();
            var window = new MainWindowViewModel(_storage) { LanralinCurrent = "350", MinDimLevel = "4" };
            Assert.Equal(350, _storage.LanralinValueToWrite);
            Assert.Equal(4, _storage.LightLevelToWrite);

            _storage.BasicUserAction = BasicUserAction.Start;
            var executor = new ExecutorFactory().GetExecutor(_storage, false, ExecutionDone.Completed);
            executor.Start();
            for (var i = 0; !executor.ActivityTrace.Contains("InitializeFeaturesToWrite"); i++)
            {
                Assert.True(i < 200, executor.ActivityTrace);
                System.Threading.Thread.Sleep(50);
            }
            System.Threading.Thread.Sleep(500);

            Assert.Equal("Initialize", _storage.CurrentActivityStep);
            Assert.NotEqual(((int)ExitCode.DataToWriteIsBad).ToString(), _storage.GuiMessage);
            executor.Shutdown();
        }

        /// <summary>
        /// Start with both fields empty shows that the value is not valid, and Stop leads back to
        /// the choice.
        /// </summary>
        [Fact]
        public void StartWithBothFieldsEmptyShowsTheErrorAndStopLeadsToTheChoice()
        {
            PutTagInField();
            var window = new MainWindowViewModel(_storage);
            _storage.BasicUserAction = BasicUserAction.Start;
            var factory = new ExecutorFactory();

            string error = null;
            var reason = Run(factory.GetExecutor(_storage, false, ExecutionDone.Completed), trace =>
            {
                if (MainWindowViewModel.GetPageType(_storage) != typeof(WriteErrorView))
                    return;
                error = ErrorCodeToTextMapper.GetErrorTextForErrorCode(_storage.GuiMessage, _storage.GuiMessageParams);
                window.StopCommand.Execute(null);
            });
            Assert.Equal("The value is not valid. (Error 26)", error);

            Type page = null;
            Run(factory.GetExecutor(_storage, false, reason), trace =>
            {
                if (_storage.CurrentActivityStep != "ChooseAction")
                    return;
                page = MainWindowViewModel.GetPageType(_storage);
                window.StartCommand.Execute(null);
            });
            Assert.Equal(typeof(ChooseActionView), page);
        }

        /// <summary>
        /// Closing the window (its view model, then the executor) while a Start run waits for a
        /// product ends the run, and no thread of it or of the communication services is left.
        /// </summary>
        [Fact]
        public void ClosingWhileAStartRunWaitsEndsTheRunAndItsThreads()
        {
            var window = new MainWindowViewModel(_storage);
            _storage.BasicUserAction = BasicUserAction.Start;
            var executor = new ExecutorFactory().GetExecutor(_storage, false, ExecutionDone.Completed);
            var stops = Threads().Count(n => n == "MultiOneBasicSt");

            var closed = false;
            Assert.Equal(ExecutionDone.Shutdown, Run(executor, trace =>
            {
                if (closed || !trace.Contains("WaitForDeviceToStart"))
                    return;
                closed = true;
                window.Shutdown();
                executor.Shutdown();
            }));
            Thread.Sleep(200);
            var left = Threads();
            Assert.Equal(stops, left.Count(n => n == "MultiOneBasicSt"));
            Assert.DoesNotContain("Send Messages E", left);
            Assert.DoesNotContain("Receive Message", left);
            // Dispose switches to the reader's layer.
            _manager.InitProtocol(CommType.Nfc, NfcCommunicationFactory.CreateNfcCommHandler());
        }

        /// <summary>
        /// The names of the process's threads as the system lists them, cut to 15 characters.
        /// </summary>
        private static List<string> Threads()
        {
            var names = new List<string>();
            foreach (var task in Directory.GetDirectories("/proc/self/task"))
                try { names.Add(File.ReadAllText(task + "/comm").Trim()); } catch (IOException) { }
            return names;
        }

        [Fact]
        public void ShuttingDownEndsTheChain()
        {
            _storage.BasicUserAction = BasicUserAction.ReadWrite;
            var executor = new ExecutorFactory().GetExecutor(_storage, false, ExecutionDone.Completed);

            // Closing the window while the user is asked for an action.
            Assert.Equal(ExecutionDone.Shutdown, Run(executor, trace =>
            {
                if (trace.Contains("ChooseAction"))
                    executor.Shutdown();
            }));
        }
    }
}
