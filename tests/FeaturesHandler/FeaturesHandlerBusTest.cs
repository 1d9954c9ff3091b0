using System.Collections.Concurrent;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;
using Tests.Features;
using Utility;
using Lanralin = FeatureLanralin.FeatureLanralin;

namespace Tests.FeaturesHandler
{
    /// <summary>
    /// Features of the driver at short address 3 on the DALI stand-in, handed to the features
    /// handler past the licence check; the Lanralin current lives in bank 52074.
    /// </summary>
    public abstract class FeaturesHandlerBusTest : FeatureBusTest
    {
        protected const ushort LanralinBank = 52074;

        protected FeaturesHandlerBusTest()
        {
            Gear.MemoryBanks[LanralinBank] = new byte[16];
        }

        /// <summary>
        /// The Lanralin feature of a driver that may switch it, with its current limits.
        /// </summary>
        internal IFeatureInfo LanralinFeature()
        {
            var plugin = new Lanralin();
            var viewModel = plugin.GetViewModel(1);
            plugin.InitializeViewModel(new DeviceProperties
            {
                LanralinEnablingMode = LanralinEnablingMode.LanralinOn,
                LanralinMinCurrent = 100,
                LanralinMaxCurrent = 1000
            }, viewModel);
            var handler = plugin.GetDataHandler(viewModel, FeatureSet.Lanralin);
            // The handler forwards its script's answers to those listening when the script is set.
            var script = new PastLicenceCheck(handler) { Script = plugin.GetScript(Lanralin.ScriptIdSetLanralin, Manager) };
            script.ReadNode = script.WriteNode = Node;
            return new FeatureInfo(script, (IFileDataHandler)handler, FeatureSet.Lanralin, viewModel, 1, new LicenseManager());
        }

        /// <summary>
        /// A feature alone in a master feature handler, its handler past the licence check and
        /// talking to the driver.
        /// </summary>
        internal MasterFeatureHandlerBase Alone(FeatureDataHandlerBase handler, IFeatureScript script, IFeatures feature,
            IFileDataHandler file = null, int? extension = null)
        {
            var past = new PastLicenceCheck(handler) { Script = script };
            past.ReadNode = past.WriteNode = Node;
            var master = new MasterFeatureHandlerBase();
            master.AddFeatureInfo(new FeatureInfo(past, file, feature, handler.Model, 1, new LicenseManager(), extension));
            return master;
        }

        /// <summary>
        /// Runs one action on the features and waits for the handler to report it done.
        /// </summary>
        internal static MasterFeatureHandlerResultEventArgs Handle(IMasterFeatureHandler handler, CommLayerInterface.ReadWriteStatus status, bool writeAndVerify = false)
        {
            var done = new BlockingCollection<MasterFeatureHandlerResultEventArgs>();
            handler.ActionDone += (s, e) => done.Add(e);
            foreach (var info in handler.FeatureInfos)
                handler.SetDataHandlerFacadeEvents(info);
            handler.HandleFeatureInfos(status, false, writeAndVerify);
            return Next(done);
        }
    }
}
