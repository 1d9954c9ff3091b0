using System;
using FeatureGenerics;

namespace FeatureDiagnostics
{
    /// <summary>
    /// Reads the diagnostics of the selected device into a DiagnosticsViewModel.
    /// </summary>
    public interface IDiagnosticsDataHandler
    {
        event EventHandler<ResultEventArgs> ReadDone;

        DiagnosticsViewModel DiagnosticsViewModel { get; }

        int ScriptVersion { get; }

        void ReadConfiguration();
    }
}
