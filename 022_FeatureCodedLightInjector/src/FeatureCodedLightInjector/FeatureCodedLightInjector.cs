/*
 * Plugin entry point for the coded light injector feature. It reports the feature id, creates the
 * view model at a requested version, and wraps a view model in a CodedLightInjectorHandler. It
 * also hands out the data format loader script.
 */
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureCodedLightInjector
{
   public class FeatureCodedLightInjector : IFeaturePlugin
   {
      /// <summary>
      /// Versions of the feature data; the view model is made at the current one.
      /// </summary>
      public enum VersionNumbers
      {
         /// <summary>
         /// Data versions 0 and 1 come before the current version, 2. The view model constructors
         /// also default to 2.
         /// </summary>
         VERSION_0 = 0,
         VERSION_1 = 1,
         CURRENT_VERSION_NUMBER = 2
      }

      public string FeatureId
      {
         get { return FeatureSet.CodedLightInjector.FeatureId; }
      }

      public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
      {
         // Only CodedLightDataFormat is recognised. Any other id, including null, gets null, so
         // callers must check the result.
         switch (scriptId)
         {
            case ScriptIds.CodedLightDataFormat:
               return new CodedLightFeatureLoader(commManager);
         }

         return null;
      }

      /// <summary>
      /// The featureId and readableName arguments are not used. The view model always takes the
      /// FeatureSet id and its ShortName, and only the version comes from the caller.
      /// </summary>
      public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
      {
         return new CodedLightInjectorViewModel(FeatureSet.CodedLightInjector.FeatureId, FeatureSet.CodedLightInjector.ShortName, featureVersion);
      }

      public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
      {
      }

      /// <summary>
      /// Only the view model is used. featureSet and privilegesData are ignored.
      /// </summary>
      public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
      {
         return new CodedLightInjectorHandler(viewModel);
      }
   }
}
