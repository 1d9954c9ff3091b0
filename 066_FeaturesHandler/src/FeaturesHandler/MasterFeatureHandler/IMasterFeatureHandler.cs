using System;
using System.Collections.Generic;
using CommLayerInterface;
using FeatureGenerics;

namespace FeaturesHandler.MasterFeatureHandler
{
    /// <summary>
    /// Runs one action on a group of features, one after the other, and reports when all are done
    /// (<see cref="MasterFeatureHandlerBase"/>).
    /// </summary>
    public interface IMasterFeatureHandler
    {
        event EventHandler<MasterFeatureHandlerResultEventArgs> ActionDone;

        List<IFeatureInfo> FeatureInfos { get; }

        void AddFeatureInfo(IFeatureInfo featureInfo);

        IFeatureInfo GetFeatureInfo(string featureId);

        void SetDataHandlerFacadeEvents(IFeatureInfo featureInfo,
            EventHandler<HighLevelLoggingEventArgs> highLevelLoggingHandler = null,
            EventHandler<ResultEventArgs> errorMessageHandler = null);

        void RemoveDataHandlerFacadeEvents(IFeatureInfo featureInfo,
            EventHandler<HighLevelLoggingEventArgs> highLevelLoggingHandler = null,
            EventHandler<ResultEventArgs> errorMessageHandler = null);

        void HandleFeatureInfos(ReadWriteStatus status, bool recoveryExecuting, bool writeAndVerify,
            bool ignoreWrittenFeatures = false, bool ignoreSoftwareOnlyFeatures = false);

        bool CanRead();

        bool CanWrite();

        bool CanReset();

        bool CanLoad();

        bool CanSave();
    }
}
