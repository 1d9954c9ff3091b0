using System;
using System.CodeDom.Compiler;
using System.IO;
using Microsoft.CSharp;
using MultiOneExpress.Models;
using Xunit;

namespace Tests.MultiOneExpress
{
    public class ExpressSettingsManagerTests
    {
        // The settings live in the data folder of the entry assembly, which the test host does not
        // have: a small program carrying a product name runs the manager in a domain of its own,
        // once to switch label printing on and save, once to load.
        private const string Program = @"
[assembly: System.Reflection.AssemblyProduct(""ExpressSettingsTest"")]
static class Program
{
    static void Main(string[] args)
    {
        var domain = System.AppDomain.CurrentDomain;
        domain.SetData(""loaded"", MultiOneExpress.Models.ExpressSettingsManager.Settings.EnableLabelPrint);
        if (args[0] == ""save"")
        {
            MultiOneExpress.Models.ExpressSettingsManager.Settings.EnableLabelPrint = true;
            MultiOneExpress.Models.ExpressSettingsManager.Save();
        }
    }
}";

        private static bool Run(string exe, string bin, string action)
        {
            var domain = AppDomain.CreateDomain("ExpressSettingsTest", null, new AppDomainSetup { ApplicationBase = bin });
            try
            {
                domain.ExecuteAssembly(exe, new[] { action });
                return (bool)domain.GetData("loaded");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void TheLabelPrintSwitchIsSavedAndLoadedAtTheNextStart()
        {
            string bin = Path.GetDirectoryName(typeof(ExpressSettings).Assembly.Location);
            string exe = Path.Combine(Path.GetTempPath(), "ExpressSettingsTest" + Guid.NewGuid().ToString("N") + ".exe");
            string productFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ExpressSettingsTest");
            var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters(new[] { typeof(ExpressSettings).Assembly.Location }, exe) { GenerateExecutable = true }, Program);
            Assert.False(compiled.Errors.HasErrors);
            try
            {
                Assert.False(Run(exe, bin, "save"));
                Assert.True(Run(exe, bin, "load"));
            }
            finally
            {
                File.Delete(exe);
                if (Directory.Exists(productFolder))
                    Directory.Delete(productFolder, true);
            }
        }
    }
}
