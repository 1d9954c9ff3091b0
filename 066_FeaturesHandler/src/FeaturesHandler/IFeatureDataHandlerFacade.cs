using System;
using System.Collections.Generic;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeaturesHandler.DataHandler;

namespace FeaturesHandler
{
    /// <summary>
    /// Reads, writes, verifies, resets and loads a feature through its script handlers, as one
    /// (<see cref="FeatureDataHandlerFacade"/>).
    /// </summary>
    public interface IFeatureDataHandlerFacade
    {
        event EventHandler<ResultEventArgs> ReadDone;

        event EventHandler<ResultEventArgs> WriteDone;

        event EventHandler<ResultEventArgs> VerifyDone;

        event EventHandler<HighLevelLoggingEventArgs> HighLevelLogging;

        event EventHandler<ResultEventArgs> ErrorMessage;

        bool CanRead { get; }

        bool CanWrite { get; }

        bool CanSave { get; }

        bool CanLoad { get; }

        bool CanReset { get; }

        List<IScriptDataHandler> ScriptHandlers { get; }

        void Read();

        void Write();

        void Reset();

        void WriteAndVerify();

        void Verify();

        bool IsDataValidForSaving();

        /// <summary>
        /// Loads the feature data of a feature file into the model of the handler it belongs to;
        /// false when the data cannot be loaded.
        /// </summary>
        bool SetFeatureData(FeatureData featureData, bool allowLoading);
    }
}
