using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.CSharp;
using Utility;
using Xunit;

namespace Tests.Utility
{
    public class AssemblyInfoTests
    {
        // AssemblyInfo reads the entry assembly, which the test host does not have: a small program
        // carrying a product name is built and run in its own domain.
        private const string Program = @"
[assembly: System.Reflection.AssemblyProduct(""UtilityAssemblyInfoTest"")]
static class Program
{
    static void Main()
    {
        var domain = System.AppDomain.CurrentDomain;
        domain.SetData(""location"", Utility.AssemblyInfo.GetAssemblyLocation());
        domain.SetData(""data"", Utility.AssemblyInfo.GetApplicationDataPath());
        domain.SetData(""hashed"", Utility.AssemblyInfo.GetApplicationDataPathWithApplicationSpecificHash());
    }
}";

        [Fact]
        public void DataPathsAreTheProductFolderAndBelowItTheHashOfTheProgramsLocation()
        {
            string utility = typeof(AssemblyInfo).Assembly.Location;
            string exe = Path.Combine(Path.GetTempPath(), "AssemblyInfoTest" + Guid.NewGuid().ToString("N") + ".exe");
            string productFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UtilityAssemblyInfoTest");
            var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters(new[] { utility }, exe) { GenerateExecutable = true }, Program);
            Assert.False(compiled.Errors.HasErrors);

            var domain = AppDomain.CreateDomain("AssemblyInfoTest", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(utility) });
            try
            {
                domain.ExecuteAssembly(exe);
                string location = (string)domain.GetData("location");
                string hash = BitConverter.ToString(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(location))).Replace("-", "");

                Assert.Equal(exe, location);
                Assert.Equal(productFolder, domain.GetData("data"));
                Assert.Equal(Path.Combine(productFolder, hash), domain.GetData("hashed"));
                Assert.True(Directory.Exists(Path.Combine(productFolder, hash)));
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(exe);
                if (Directory.Exists(productFolder))
                    Directory.Delete(productFolder, true);
            }
        }
    }
}
