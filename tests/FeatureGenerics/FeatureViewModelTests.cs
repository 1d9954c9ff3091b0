using System.Collections.Generic;
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;
using Xunit;

namespace Tests.FeatureGenerics
{
    /// <summary>
    /// A view model as the feature parts write them: a parameter dictionary, a copy constructor
    /// for Clone, and a model check of its own.
    /// </summary>
    internal sealed class LampViewModel : FeatureViewModel
    {
        public LampViewModel(ViewModelValidator.ValidateModel validate = null)
            : base("LMP", "Lamp", validate, null, 2)
        {
            InitializeParameterDictionary();
            Parameters["Level"].Min = 10;
            Parameters["Level"].Max = 100;
            Parameters["Level"].Value = 50;
            Label.Min = "2";
            Label.Max = "5";
            Label.Value = "abc";
            Validate();
        }

        private LampViewModel(LampViewModel model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            Copy(model);
        }

        public Parameter<int> Level => (Parameter<int>)Parameters["Level"];
        public Parameter<string> Label => (Parameter<string>)Parameters["Label"];
        public ContainerParameter<Parameter<int>> Steps => (ContainerParameter<Parameter<int>>)Parameters["Steps"];

        public override object Clone() => new LampViewModel(this);

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration) =>
            EqualsWithParams(other, compareEnable, compareConfiguration);

        public override void InitializeParameterDictionary()
        {
            var steps = new ContainerParameter<Parameter<int>>("Steps");
            steps.Parameters.Add(new Parameter<int>("Step") { Min = 0, Max = 9, Value = 1 });
            Parameters = new Dictionary<string, Parameter>
            {
                { "Level", new Parameter<int>("Level") },
                { "Label", new Parameter<string>("Label") },
                { "Steps", steps }
            };
        }
    }

    public class FeatureViewModelTests
    {
        [Theory]
        [InlineData(50, "abc", true, "")]
        [InlineData(5, "abc", false, "gn Level 10")]
        [InlineData(150, "abc", false, "gm Level 100")]
        [InlineData(50, "abcdefg", false, "go Label 5")]
        [InlineData(50, "a", false, "gp Label 2")]
        public void ValidateChecksRangeAndLength(int level, string label, bool valid, string message)
        {
            var model = new LampViewModel();
            model.Level.Value = level;
            model.Label.Value = label;

            model.Validate();

            Assert.Equal(valid, model.IsValid);
            var status = valid ? ParameterStatus.Valid : ParameterStatus.Error;
            Assert.Equal(status, level == 50 ? model.Label.Status : model.Level.Status);
            Assert.Equal(message, model.Level.StatusMessage + model.Label.StatusMessage);
        }

        [Fact]
        public void ValidateAndCorrectClipsValuesButCannotLengthenText()
        {
            var model = new LampViewModel();
            model.Level.Value = 150;
            model.Label.Value = "abcdefg";

            model.ValidateAndCorrect();

            Assert.Equal(100, model.Level.Value);
            Assert.Equal("abcde", model.Label.Value);
            Assert.True(model.IsValid);

            model.Label.Value = "a";
            model.ValidateAndCorrect();
            Assert.Equal(ParameterStatus.Rejected, model.Label.Status);
            Assert.False(model.IsValid);
        }

        [Fact]
        public void AContainerIsInvalidWhileAChildIs()
        {
            var model = new LampViewModel();
            Assert.True(model.Steps.IsValid);

            model.Steps.Parameters[0].Value = 12;
            model.Validate();

            Assert.False(model.Steps.IsValid);
            Assert.Equal(ParameterStatus.Nok, model.Steps.Status);
            Assert.Contains("gm Step 9", model.Steps.StatusMessage);
        }

        [Fact]
        public void TheModelCheckRunsAfterTheParameterChecksAndItsWarningReadsBack()
        {
            var model = new LampViewModel(m =>
            {
                var level = (Parameter<int>)m.Parameters["Level"];
                if (level.Value % 10 != 0)
                    level.Status = ParameterStatus.Warning;
            });
            model.Level.Value = 55;

            model.Validate();

            Assert.Equal(ParameterStatus.Warning, model.Level.Status);
            Assert.False(model.IsValid);
        }

        [Fact]
        public void ACopyEqualsItsModelUntilAValueChanges()
        {
            var model = new LampViewModel();
            var copy = (LampViewModel)model.Clone();
            Assert.True(model.EqualsWithParams(copy, true, true));

            copy.Level.Value = 70;
            copy.Steps.Parameters[0].Value = 3;
            Assert.False(model.EqualsWithParams(copy, false, true));
            Assert.True(model.EqualsWithParams(copy, true, false));

            model.Copy(copy);
            Assert.Equal(70, model.Level.Value);
            Assert.Equal(3, model.Steps.Parameters[0].Value);
            Assert.True(model.EqualsWithParams(copy, true, true));
        }
    }
}
