using System;
using FeatureGenerics;
using FeaturesHandler.ViewModel;

namespace FeaturesHandler.DataHandler.EnergyMeter
{
    /// <summary>
    /// Reads and resets the energy meter of the selected device into an
    /// <see cref="FeaturesHandler.ViewModel.EnergyMeterViewModel"/>.
    /// </summary>
    public interface IEnergyMeterDataHandler
    {
        event EventHandler<ResultEventArgs> ActionDone;

        EnergyMeterViewModel EnergyMeterViewModel { get; }

        int ScriptVersion { get; }

        void Read();

        void Reset();
    }
}
