/*
 * Runs two passes over a feature view model, each working on a clone. In the checking pass every
 * parameter validates itself, and in the correcting pass every parameter clips itself. After the
 * per-parameter step, an optional caller-supplied delegate sees the whole clone, and the result is
 * then copied back into the caller's instance.
 */
using FeatureGenerics.ViewModel;

namespace FeatureGenerics.Validator
{
    public class ViewModelValidator
    {
        public delegate void ValidateModel(FeatureViewModel viewModel);

        public delegate void CorrectModel(FeatureViewModel viewModel);

        /// <summary>
        /// These are write-only hooks; when one is left null, its delegate step is skipped and only
        /// the per-parameter work applies.
        /// </summary>
        private ValidateModel _validateModel;
        public ValidateModel ValidateModelDelegate
        {
            set { _validateModel = value; }
        }

        private CorrectModel _correctModel;
        public CorrectModel CorrectModelDelegate
        {
            set { _correctModel = value; }
        }

        public void Validate(FeatureViewModel viewModel)
        {
            var newViewModel = (FeatureViewModel)viewModel.Clone();
            foreach (var parameter in newViewModel.Parameters.Values)
            {
                parameter.Validate();
            }

            _validateModel?.Invoke(newViewModel);
            viewModel.Copy(newViewModel);
        }

        public void ValidateAndCorrect(FeatureViewModel viewModel)
        {
            var newViewModel = (FeatureViewModel)viewModel.Clone();
            foreach (var parameter in newViewModel.Parameters.Values)
            {
                parameter.Clip();
            }

            _correctModel?.Invoke(newViewModel);
            viewModel.Copy(newViewModel);
        }
    }
}
