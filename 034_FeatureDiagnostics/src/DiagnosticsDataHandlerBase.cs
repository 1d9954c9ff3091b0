/*
 * Abstract base for diagnostics data handlers: it passes the view model and feature to the generic
 * handler and keeps the script version along with a typed view of the view model for subclasses.
 */
using System;
using FeatureGenerics.DataHandler;
using DeviceLayerInterface;
using Utility;
using FeatureGenerics;
using CommLayerInterface;
using FeatureGenerics.ViewModel;

namespace FeatureDiagnostics {
    public abstract class DiagnosticsDataHandlerBase : FeatureDataHandlerBase, IDiagnosticsDataHandler {

        protected DiagnosticsDataHandlerBase(FeatureViewModel viewModel, IFeatures feature, int scriptVersion)
            : base(viewModel, feature) {
            ScriptVersion = scriptVersion;
            // Throws InvalidCastException when a subclass passes a view model that is not a
            // DiagnosticsViewModel.
            DiagnosticsViewModel = (DiagnosticsViewModel)viewModel;
        }

        public event EventHandler<ResultEventArgs> ReadDone { add { } remove { } }

        public DiagnosticsViewModel DiagnosticsViewModel { get; private set; }

        public int ScriptVersion { get; private set; }
    }
}
