using System;
using System.Collections.Generic;
using CommLayerInterface;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;

namespace FeatureGenerics.DataHandler
{
    /// <summary>
    /// A feature's data handler as FeaturesHandler drives it: reads and writes through its script
    /// and reports the results into its models.
    /// </summary>
    public interface IFeatureDataHandler
    {
        event EventHandler<ResultEventArgs> ErrorMessage;
        event EventHandler<FeatureEventArgs> FeatureDataReceived;
        event EventHandler<FeatureEventArgs> FeatureDataReset;
        event EventHandler<FeatureEventArgs> FeatureDataWritten;

        List<string> FeaturesPending { get; }
        string StatusMessage { get; set; }
        string FeatureId { get; }
        string FeatureLongName { get; }
        NetworkNode ReadNode { get; set; }
        NetworkNode WriteNode { get; set; }
        bool RecoverableErrorDetectedDuringRead { get; set; }
        FeatureViewModel Model { get; }
        FeatureViewModel TempModel { get; set; }
        List<ushort> FeatureMemoryBanks { get; }
        IFeatureScript Script { get; set; }
        ReadWriteStatus State { get; set; }
        bool ActionResult { get; set; }
        bool ReadWriteResult { get; set; }

        void HandleFeatureDataReceived(string featureName);
        void ReadEnabled();
        void ReadConfiguration();
        void WriteEnabled();
        void WriteConfiguration();
        void ResetConfiguration();
        void SetActionResultStatus(bool result, string message);
        void InvokeErrorMessage(string message, string title = null);
    }
}
