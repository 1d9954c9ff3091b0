using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using System;
using Utility;
using String = System.String;

namespace FeatureStartFadeUpTime
{
    /// <summary>
    /// Starts Fade up time feature Plugin.
    /// </summary>
    public class FeatureStartFadeUpTime : IFeaturePlugin
    {
        #region FeatureBase Member

        /// <summary>
        /// Gets Feature ID
        /// </summary>
        public string FeatureId
        {
            get { return FeatureSet.StartUpFadeTime.FeatureId; }
        }

        /// <summary>
        /// Gets Feature Script.
        /// </summary>
        /// <param name="scriptId">Script ID</param>
        /// <param name="commManager">Communication manager</param>
        /// <returns>Feature Script object.</returns>
        public FeatureScript GetScript(String scriptId, ICommunicationManager commManager)
        {
            // The script ids are compared exactly and case-sensitively.
            if (scriptId == "Sy")
            {
                return new ReadableMemoryBank(commManager);
            }
            else if (scriptId == "SyDy")
            {
                return new LockingMemoryBankWriter(commManager);
            }
            else if (scriptId == "MySy")
            {
                return new FeatureStartFadeUpTimeMyScript(commManager);
            }

            // Unknown ids return null, so callers must handle a missing script.
            return null;
        }
        #endregion FeatureBase

        #region IFeaturePropertyViewModel Members

        /// <summary>
        /// Gets AST ViewModel.
        /// </summary>
        /// <param name="featureVersion">Feature version number</param>
        /// <param name="featureId">Feature ID</param>
        /// <param name="readableName">Readable name of the ViewModel</param>
        /// <returns>Feature View Model for AST</returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // featureId and readableName are ignored; the feature's own id and short name are
            // always used.
            return new AdjustableStartupTimeViewModel(FeatureSet.StartUpFadeTime.FeatureId, FeatureSet.StartUpFadeTime.ShortName, featureVersion);
        }

        /// <summary>
        /// Initialize the specified view model.
        /// </summary>
        /// <param name="properties">The device properties.</param>
        /// <param name="viewModel">The view model to validate.</param>
        /// <param name="readNode">The network node.</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkLayout.NetworkNode readNode = null)
        {
            // Throws ArgumentException for null and InvalidCastException for a model of another
            // type.
            AdjustableStartupTimeBinder.ApplyViewModel(properties, viewModel);
        }

        /// <summary>
        /// Gets Feature Data Handler
        /// </summary>
        /// <param name="viewModel">Feature View Model</param>
        /// <param name="featureSet">Feature set</param>
        /// <param name="privilegesData">Privilege data of the feature.</param>
        /// <returns>Feature Data Handler</returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The 'as' cast passes null for any other model type, including a plain
            // AdjustableStartupTimeViewModelData such as a clone.
            return new StartUpFadeTimeDataHandler(viewModel as AdjustableStartupTimeViewModel);
        }

        #endregion IFeaturePropertyViewModel Members
    }
}
