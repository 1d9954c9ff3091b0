using System;
using System.Collections.Concurrent;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using Tests.DaliCommunicationModule;

namespace Tests.FeatureGenerics
{
    /// <summary>
    /// A feature plug-in joined as the program's ScriptDataHandler joins it: the plug-in's data
    /// handler over its script for a script id, reads going into a clone of the model, on the gear
    /// at short address 3 of the stand-in DALI bus.
    /// </summary>
    public abstract class FeatureBusTest : DaliBusTest
    {
        private readonly BlockingCollection<FeatureEventArgs> _done = new BlockingCollection<FeatureEventArgs>();

        protected FeatureBusTest()
        {
            Connect();
        }

        protected FeatureDataHandlerBase Join(IFeaturePlugin plugin, string scriptId, FeatureViewModel model)
        {
            FeatureDataHandlerBase handler = plugin.GetDataHandler(model);
            handler.FeatureDataReceived += (s, e) =>
            {
                handler.HandleFeatureDataReceived(e.FeatureName);
                _done.Add(e);
            };
            handler.FeatureDataWritten += (s, e) => _done.Add(e);
            handler.Script = plugin.GetScript(scriptId, Manager);
            handler.ReadNode = handler.WriteNode = Device(3);
            handler.TempModel = (FeatureViewModel)model.Clone();
            return handler;
        }

        /// <summary>
        /// Starts a read or a write and waits until each item it names has reported; true when all
        /// of them went well.
        /// </summary>
        protected bool Run(Action action, int items = 1)
        {
            action();
            bool result = true;
            for (int i = 0; i < items; i++)
                result &= Next(_done).Result;
            return result;
        }
    }
}
