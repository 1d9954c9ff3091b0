/*
 * Forms the common base for energy meter data handlers. It passes the view model and feature on to
 * FeatureDataHandlerBase, keeps the script version it was built with, and exposes the same view
 * model as an EnergyMeterViewModel.
 */
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeaturesHandler.DataHandler.EnergyMeter;
using FeaturesHandler.ViewModel;
using Utility;

namespace FeaturesHandler.DataHandler
{
    #region Implementation

    abstract class EnergyMeterDataHandlerBase : FeatureDataHandlerBase, IEnergyMeterDataHandler
    {
        #region Constructor

        protected EnergyMeterDataHandlerBase(FeatureGenerics.ViewModel.FeatureViewModel viewModel, IFeatures feature, int scriptVersion)
            : base(viewModel, feature)
        {
            ScriptVersion = scriptVersion;
            // This cast throws InvalidCastException when the supplied view model is not an
            // EnergyMeterViewModel, so derived handlers must pass one.
            EnergyMeterViewModel = (EnergyMeterViewModel)viewModel;
        }

        #endregion

        #region Events


        public event System.EventHandler<ResultEventArgs> ActionDone
        {
            add { }
            remove { }
        }


        public event System.EventHandler<ResultEventArgs> ResultReceived
        {
            add { }
            remove { }
        }


    #endregion

    #region Properties


    public EnergyMeterViewModel EnergyMeterViewModel { get; }

        public int ScriptVersion { get; }

        #endregion

        #region Methods

 

        public void Read() { }

        public void Reset() { }

        #endregion

    }

    #endregion
}
