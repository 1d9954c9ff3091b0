using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeaturesHandler.DataHandler;
using FeaturesHandler.Export.Feature;
using System.Linq;
using Utility;

namespace FeaturesHandler
{
    /// <summary>
    /// Contains all feature data collected from different sources.
    /// Also contains data necessary for feature processing (components present, used options, etc.)
    /// </summary>
    public class FeatureInfo : IFeatureInfo
    {
        #region Constructors

        /// <summary>
        /// Full constructor. The facade is built from the feature's id, so the feature must not be
        /// null. The facade is handed the same handlers and privileges that are stored here.
        /// </summary>
        internal FeatureInfo(IScriptDataHandler dataHandler, IFileDataHandler fileHandler, IFeatures feature, FeatureViewModel viewModel, IFeatureSettings featureSettings, DevicePrivileges privileges, bool isSoftwareOnlyFeature = false, FeatureType featureType = FeatureType.Unknown)
        {
            this.ScriptHandler = dataHandler;
            this.FileHandler = fileHandler;
            this.DataHandlerFacade = new FeatureDataHandlerFacade(feature.FeatureId, dataHandler, fileHandler, privileges);
            this.Feature = feature;
            this.ViewModel = viewModel;
            this.FeatureSettings = featureSettings;
            this.IsSoftwareOnlyFeature = isSoftwareOnlyFeature;
            this.FeatureType = featureType;
        }

        /// <summary>
        /// Has no file handler, so FileHandler stays null and the facade is given null for it.
        /// FeatureType keeps its default value.
        /// </summary>
        internal FeatureInfo(IScriptDataHandler dataHandler, IFeatures feature, FeatureViewModel viewModel, IFeatureSettings featureSettings, DevicePrivileges privileges, bool isSoftwareOnlyFeature = false)
        {
            this.ScriptHandler = dataHandler;
            this.DataHandlerFacade = new FeatureDataHandlerFacade(feature.FeatureId, dataHandler, null, privileges);
            this.Feature = feature;
            this.ViewModel = viewModel;
            this.FeatureSettings = featureSettings;
            this.IsSoftwareOnlyFeature = isSoftwareOnlyFeature;
        }

        /// <summary>
        /// Same as the full constructor, except that the settings are built from the feature id,
        /// the version and the optional extension.
        /// </summary>
        internal FeatureInfo(IScriptDataHandler dataHandler, IFileDataHandler fileHandler, IFeatures feature, FeatureViewModel viewModel, int featureVersion, DevicePrivileges privileges, int? featureIdExtension = null, bool isSoftwareOnlyFeature= false, FeatureType featureType = FeatureType.Unknown)
            : this (dataHandler, fileHandler, feature, viewModel, new FeatureSettings(feature.FeatureId, featureVersion, featureIdExtension), privileges, isSoftwareOnlyFeature, featureType)
        {
        }

        /// <summary>
        /// Uses a facade that already exists. ScriptHandler and FileHandler are null here, so code
        /// that reads them must allow for null when an instance was made this way.
        /// </summary>
        internal FeatureInfo(FeatureDataHandlerFacade featureDataHandler, IFeatures feature, FeatureViewModel viewModel, int featureVersion, int? featureIdExtension = null, bool isSoftwareOnlyFeature = false, FeatureType featureType = FeatureType.Unknown)
        {
            this.ScriptHandler = null;
            this.FileHandler = null;
            this.DataHandlerFacade = featureDataHandler;
            this.Feature = feature;
            this.ViewModel = viewModel;
            this.FeatureSettings = new FeatureSettings(feature.FeatureId, featureVersion, featureIdExtension);
            this.IsSoftwareOnlyFeature = isSoftwareOnlyFeature;
            this.FeatureType = featureType;
        }


        #endregion

        #region Properties

        /// <summary>
        /// ScriptHandler contains ScriptKind and XmlAccess to Generator Tool Script data.
        /// </summary>
        public IScriptDataHandler ScriptHandler { get; private set; }

        /// <summary>
        /// FileHandler contains FileKind and XmlAccess to File data.
        /// </summary>
        public IFileDataHandler FileHandler { get; private set; }

        /// <summary>
        /// DataHandlerFacade - defines following methods for retrieving data from DataHandler. 
        /// 1. GetControlGroup
        /// 2. GetParameterSetting
        /// 3. GetParameterValueWithoutOptions
        /// </summary>
        public IFeatureDataHandlerFacade DataHandlerFacade { get; private set; }

        /// <summary>
        /// Contains definition of Feature
        /// </summary>
        public IFeatures Feature { get; private set; }

        /// <summary>
        /// Contains Viewmodel for current feature. Will not be generated if not text files can be created.
        /// </summary>
        public FeatureViewModel ViewModel { get; private set; }

        /// <summary>
        /// Contains feature settings (version and optional extension)
        /// </summary>
        public IFeatureSettings FeatureSettings { get; private set; }

        /// <summary>
        /// Contains feature type as provided in XML.
        /// </summary>
        public FeatureType FeatureType { get; set; }

        /// <summary>
        /// Contains information if current feature data has to be read protected. This is applied to DIM100 AND DALI2 devices!
        /// </summary>
        public bool IsOemReadProtected { get; set; }

        /// <summary>
        /// Contains information if current feature can be write protected. This is applied ONLY to DIM100 devices
        /// </summary>
        public bool IsOemWriteProtectable { get; set; }

        /// <summary>
        /// Settable from outside and never set by any constructor, so it starts as false.
        /// </summary>
        public bool IsWrittenToDevice { get; set; }

        /// <summary>
        /// Contains informaion if this feature is a software only feature.
        /// </summary>
        public bool IsSoftwareOnlyFeature { get; set; }

        /// <summary>
        /// Only features containing parameters should be written.
        /// During script reading we should determine which featureinfo's are changed. The others will be removed.
        /// </summary>
        public bool Selected { get; set; } = true;

        #endregion
    }
}
