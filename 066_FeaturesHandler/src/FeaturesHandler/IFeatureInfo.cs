using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeaturesHandler.DataHandler;
using Utility;

namespace FeaturesHandler
{
    /// <summary>
    /// One feature of a device with everything needed to show, read, write and save it
    /// (<see cref="FeatureInfo"/>).
    /// </summary>
    public interface IFeatureInfo
    {
        IScriptDataHandler ScriptHandler { get; }

        IFileDataHandler FileHandler { get; }

        IFeatureDataHandlerFacade DataHandlerFacade { get; }

        IFeatures Feature { get; }

        FeatureViewModel ViewModel { get; }

        IFeatureSettings FeatureSettings { get; }

        FeatureType FeatureType { get; set; }

        bool IsOemReadProtected { get; set; }

        bool IsOemWriteProtectable { get; set; }

        bool IsWrittenToDevice { get; set; }

        bool IsSoftwareOnlyFeature { get; set; }

        bool Selected { get; set; }
    }
}
