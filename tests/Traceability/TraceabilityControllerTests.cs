using System;
using System.CodeDom.Compiler;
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
using Utility;
using Xunit;

namespace Tests.Traceability
{
    public class TraceabilityControllerTests
    {
        // A session records the program's version, which AssemblyInfo reads from the entry
        // assembly; the test host carries none, so a small program carrying one starts the session
        // on the selected node of the stand-in interface it is given, in its own domain.
        private const string Program = @"
[assembly: Utility.AssemblyInfoAttributes.SimpleVersionMajor(1)]
[assembly: Utility.AssemblyInfoAttributes.SimpleVersionMinor(2)]
[assembly: Utility.AssemblyInfoAttributes.SimpleVersionMicro(3)]
[assembly: Utility.AssemblyInfoAttributes.SimpleVersionUpdate(4)]
static class Program
{
    static void Main(string[] args)
    {
        var domain = System.AppDomain.CurrentDomain;
        var manager = CommLayer.CommunicationManager.Instance;
        if (args[0] == ""Nfc"")
            manager.InitProtocol(CommLayerInterface.CommType.Nfc, NfcCommunication.NfcCommunicationFactory.CreateNfcCommHandler());
        else
            manager.InitProtocol(CommLayerInterface.CommType.DaliUsb, DaliCommunicationModule.DaliCommunicationFactory.CreateDaliCommHandler());
        manager.SwitchToProtocol((CommLayerInterface.CommType)System.Enum.Parse(typeof(CommLayerInterface.CommType), args[0]));
        var controller = new Traceability.TraceabilityController(manager);
        controller.SessionStarted += (s, e) => domain.SetData(""session"", e.SessionMode + "" "" + e.Success);
        controller.LogRead += (s, e) => domain.SetData(""log"", e.Success);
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
            string exe = Path.Combine(Path.GetTempPath(), "TraceabilityTest" + Guid.NewGuid().ToString("N") + ".exe");
            var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters(assemblies, exe) { GenerateExecutable = true }, Program);
            Assert.Empty(compiled.Errors);

            var domain = AppDomain.CreateDomain("TraceabilityTest", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(assemblies[0]) });
            try
            {
                domain.ExecuteAssembly(exe, new[] { commType });

                Assert.Equal("VerifySessionData True", domain.GetData("session"));
                Assert.Equal(true, domain.GetData("log"));
            }
            finally
            {
                AppDomain.Unload(domain);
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
