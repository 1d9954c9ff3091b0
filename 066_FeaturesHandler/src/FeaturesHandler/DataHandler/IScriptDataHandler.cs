using System;
using System.Collections.Generic;
using FeatureGenerics;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using NetworkLayout;

namespace FeaturesHandler.DataHandler
{
    /// <summary>
    /// A feature's data handler with the user's rights checked before every read, write and reset
    /// (<see cref="ScriptDataHandler"/>).
    /// </summary>
    public interface IScriptDataHandler
    {
        event EventHandler<ResultEventArgs> ReadDone;

        event EventHandler<ResultEventArgs> WriteDone;

        event EventHandler<HighLevelLoggingEventArgs> HighLevelLogging;

        event EventHandler<ResultEventArgs> ErrorMessage;

        string FeatureId { get; }

        string FeatureLongName { get; }

        NetworkNode ReadNode { get; set; }

        NetworkNode WriteNode { get; set; }

        IFeatureScript Script { get; set; }

        FeatureViewModel Model { get; }

        List<ushort> FeatureMemoryBanks { get; }

        bool RecoverableErrorDetectedDuringRead { get; }

        bool CanRead();

        bool CanWrite();

        bool CanReset();

        bool PrivilegesAllowSaving();

        bool PrivilegesAllowLoadingEnabled();

        bool PrivilegesAllowLoadingConfiguration();

        void SetActionResultStatus(bool result, string message);

        void Read();

        void Write();

        void Reset();
    }
}
