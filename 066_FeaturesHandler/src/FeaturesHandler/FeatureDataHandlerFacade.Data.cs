using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeaturesHandler.DataHandler;

namespace FeaturesHandler
{
    public partial class FeatureDataHandlerFacade
    {
        /// <summary>
        /// Hands the feature data of a file to the file handler of the model it belongs to (the only
        /// one, or the one with the data's feature id) and copies the model it builds into the
        /// handler's model; false when no handler takes the data or it cannot be loaded.
        /// </summary>
        public bool SetFeatureData(FeatureData featureData, bool allowLoading)
        {
            for (var i = 0; i < _scriptHandlers.Count && i < _fileHandlers.Count; i++)
            {
                FeatureViewModel model = _scriptHandlers[i].Model;
                if (_fileHandlers[i] == null || (_scriptHandlers.Count > 1 && model.FeatureId != featureData.FeatureId))
                {
                    continue;
                }

                FeatureViewModel loaded = _fileHandlers[i].SetFeatureData(featureData, allowLoading, allowLoading);
                if (loaded == null)
                {
                    return false;
                }

                model.Copy(loaded);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares the model a handler has just read back with the copy taken before the write or
        /// verify, and reports the verify: on VerifyDone for a verify, on WriteDone for the read-back
        /// of a write.
        /// </summary>
        private void CompareReadModels(ResultEventArgs resultEventArgs)
        {
            for (var i = 0; i < _scriptHandlers.Count && i < _writtenViewModels.Count; i++)
            {
                if (_scriptHandlers.Count > 1 && _scriptHandlers[i].FeatureId != resultEventArgs.FeatureName)
                {
                    continue;
                }

                if (!_writtenViewModels[i].EqualsViewModelFromDevice(_scriptHandlers[i].Model, true, true))
                {
                    resultEventArgs.Success = Success.Failed;
                    resultEventArgs.Message = string.Format(DataHandlerStrings.LocalizedText08, _scriptHandlers[i].FeatureLongName);
                }
            }

            if (_state == FacadeState.ReadingBeforeVerify)
            {
                OnVerifyDone(resultEventArgs);
                return;
            }

            OnWriteDone(resultEventArgs);
        }
    }
}
