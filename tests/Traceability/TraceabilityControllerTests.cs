using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CommLayer;
using DaliCommunicationModule;
using DeviceLayerInterface;
using FeaturesHandler;
using Microsoft.CSharp;
using NetworkLayout;
using NfcCommunication;
using Traceability;
using AssemblyInfo = Utility.AssemblyInfo;
using Xunit;

namespace Tests.Traceability
{
    // The program opens the catalogue, which a catalogue test moves away for a while.
    [Collection("CommunicationManager")]
    public class TraceabilityControllerTests
    {
        // A session records the program's version, which AssemblyInfo reads from the entry
        // assembly; the test host carries none, so a small program carrying one starts the session
        // on the selected node of the stand-in interface it is given, reads the log and prints what
        // the controller raised.
        private const string Program = @"
[assembly: Utility.AssemblyInfoAttributes.SimpleVersionMajor(1)]
[assembly: Utility.AssemblyInfoAttributes.SimpleVersionMinor(2)]
[assembly: Utility.AssemblyInfoAttributes.SimpleVersionMicro(3)]
[assembly: Utility.AssemblyInfoAttributes.SimpleVersionUpdate(4)]
static class Program
{
    static void Main(string[] args)
    {
        var manager = CommLayer.CommunicationManager.Instance;
        if (args[0] == ""Nfc"")
            manager.InitProtocol(CommLayerInterface.CommType.Nfc, NfcCommunication.NfcCommunicationFactory.CreateNfcCommHandler());
        else
            manager.InitProtocol(CommLayerInterface.CommType.DaliUsb, DaliCommunicationModule.DaliCommunicationFactory.CreateDaliCommHandler());
        manager.SwitchToProtocol((CommLayerInterface.CommType)System.Enum.Parse(typeof(CommLayerInterface.CommType), args[0]));
        var controller = new Traceability.TraceabilityController(manager);
        controller.SessionStarted += (s, e) => System.Console.Write(e.SessionMode + "" "" + e.Success + "" "");
        controller.LogRead += (s, e) => System.Console.Write(e.Success);
        controller.StartSession(null, Traceability.TraceabilityProgrammerType.ProgramOTP, true);
        controller.ReadTraceabilityLog(null);
        manager.StopServices();
    }
}";

        [Theory]
        [InlineData("DaliUsb")]
        [InlineData("Nfc")]
        public void ASessionIsStartedVerifiedAndItsLogRead(string commType)
        {
            var assemblies = new[] { typeof(AssemblyInfo), typeof(CommunicationManager), typeof(CommLayerInterface.CommType), typeof(TraceabilityController),
                typeof(TraceabilityEventArgs), typeof(IDevice), typeof(DaliCommunicationFactory), typeof(NfcCommunicationFactory),
                typeof(NetworkNode) }.Select(t => t.Assembly.Location).ToArray();
            string exe = Path.Combine(Path.GetDirectoryName(assemblies[0]), "TraceabilityTest" + Guid.NewGuid().ToString("N") + ".exe");
            var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters(assemblies, exe) { GenerateExecutable = true }, Program);
            Assert.Empty(compiled.Errors);

            // Under Mono the program runs through the runtime, elsewhere by itself.
            bool mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + commType)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            try
            {
                using (var program = Process.Start(start))
                {
                    Assert.Equal("VerifySessionData True True", program.StandardOutput.ReadToEnd());
                    program.WaitForExit();
                    Assert.Equal(0, program.ExitCode);
                }
            }
            finally
            {
                File.Delete(exe);
            }
        }

        [Theory]
        [InlineData(true, TraceabilitySessionMode.VerifySessionData)]
        [InlineData(false, TraceabilitySessionMode.StartSession)]
        public void TheNullControllerSucceedsAtOnce(bool verify, TraceabilitySessionMode mode)
        {
            var controller = new NullTraceabilityController();

            var (session, log) = StartAndRead(controller, null, verify);

            Assert.Equal(mode, session.SessionMode);
            Assert.True(session.Success);
            Assert.True(log.Success);
            Assert.Empty(controller.TraceabilityData.TraceabilityRecords);
        }

        /// <summary>
        /// Starts a session and reads the log, and gives the events each raised.
        /// </summary>
        internal static (TraceabilitySessionEventArgs, TraceabilityEventArgs) StartAndRead(ITraceabilityController controller, IDevice device, bool verify)
        {
            TraceabilitySessionEventArgs session = null;
            TraceabilityEventArgs log = null;
            controller.SessionStarted += (s, e) => session = e;
            controller.LogRead += (s, e) => log = e;

            controller.StartSession(device, TraceabilityProgrammerType.ProgramOTP, verify);
            controller.ReadTraceabilityLog(device);

            return (session, log);
        }
    }
}
