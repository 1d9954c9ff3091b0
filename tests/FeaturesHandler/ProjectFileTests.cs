using System;
using System.IO;
using ActivitiesInterface;
using ConversionWrapper;
using FeaturesHandler.Activity;
using FeaturesHandler.FileHandler;
using FileHandler.XML;
using Xunit;

namespace Tests.FeaturesHandler
{
    /// <summary>
    /// A project file loaded by the workflow from disk or from its encrypted content.
    /// </summary>
    public class ProjectFileTests : IDisposable
    {
        private readonly string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prj");
        private readonly Storage _storage = new Storage();
        private readonly string _project = XMLHandler.SerializeObject(new ProjectFile { ToolVersion = "1.0", LanralinCurrent = 350 }, typeof(ProjectFile)).TrimStart('\uFEFF');

        public void Dispose() => File.Delete(_path);

        [Fact]
        public void LoadsAProjectFile()
        {
            File.WriteAllText(_path, _project);
            _storage.FileLocation = _path;

            Assert.IsType<SuccessPurpose>(ActivityRun.Run(new LoadProjectFileActivity(_storage, false)));

            Assert.Equal(350, _storage.ProjectFile.LanralinCurrent);
        }

        [Fact]
        public void LoadsAnEncryptedProjectFile()
        {
            _storage.EncryptedProjectFile = ConversionDllWrapper.Convert(_project, true);

            Assert.IsType<SuccessPurpose>(ActivityRun.Run(new LoadProjectFileActivity(_storage, false)));

            Assert.Equal("1.0", _storage.ProjectFile.ToolVersion);
        }

        [Fact]
        public void FailsWithoutAProjectFile()
        {
            _storage.FileLocation = _path;

            Assert.IsType<FailurePurpose>(ActivityRun.Run(new LoadProjectFileActivity(_storage, false)));

            Assert.Equal(ExitCode.NoProjectFile, _storage.LastExitCode);
        }
    }
}
