using System;
using System.Threading;
using FeatureGenerics.Scripts;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Tests.DaliCommunicationModule;
using Xunit;

namespace Tests.Features
{
    /// <summary>
    /// A feature plug-in's data handler and script over the DALI stand-in, with the driver at short
    /// address 3 connected; the test drives the handler as the features handler does: it answers
    /// each finished item by handing it to HandleFeatureDataReceived and waits until none is pending.
    /// </summary>
    public abstract class FeatureBusTest : DaliBusTest
    {
        protected readonly NetworkNode Node = Device(3);

        protected FeatureBusTest()
        {
            Connect();
        }

        /// <summary>
        /// The plug-in's view model for the version, its data handler and the script for the id.
        /// </summary>
        protected FeatureDataHandlerBase Handler(IFeaturePlugin plugin, string scriptId, int version = 1)
        {
            var handler = plugin.GetDataHandler(plugin.GetViewModel(version));
            handler.FeatureDataReceived += (s, e) => Done(handler, e, true);
            handler.FeatureDataWritten += (s, e) => Done(handler, e, false);
            handler.Script = plugin.GetScript(scriptId, Manager);
            handler.ReadNode = handler.WriteNode = Node;
            return handler;
        }

        /// <summary>
        /// Reads enabled flag and configuration into the handler's temporary model, a copy of its model.
        /// </summary>
        protected FeatureViewModel Read(FeatureDataHandlerBase handler)
        {
            handler.TempModel = (FeatureViewModel)handler.Model.Clone();
            Run(handler, handler.ReadEnabled, handler.ReadConfiguration);
            return handler.TempModel;
        }

        protected void Write(FeatureDataHandlerBase handler)
        {
            Run(handler, handler.WriteEnabled, handler.WriteConfiguration);
        }

        private bool _result = true;

        protected void Run(FeatureDataHandlerBase handler, params Action[] jobs)
        {
            // No lock is held while queuing: replies come on the layer's thread, which holds the script's lock.
            foreach (var job in jobs)
                job();
            Assert.True(SpinWait.SpinUntil(() => { lock (handler.FeaturesPending) return handler.FeaturesPending.Count == 0; }, 10000),
                "items still pending: " + string.Join(",", handler.FeaturesPending));
            Assert.True(_result, "an item failed");
        }

        private void Done(FeatureDataHandlerBase handler, FeatureEventArgs e, bool received)
        {
            if (received)
                handler.HandleFeatureDataReceived(e.FeatureName);
            lock (handler.FeaturesPending)
            {
                handler.FeaturesPending.Remove(e.FeatureName);
                _result &= e.Result;
            }
        }
    }
}
