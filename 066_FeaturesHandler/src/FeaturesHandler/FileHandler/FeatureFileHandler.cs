using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DeviceLayerInterface;
using FeatureCodedLightPwm;
using FeatureGenerics.FileHandler;
using FileHandler;
using FileHandler.XML;

namespace FeaturesHandler.FileHandler
{
    /// <summary>
    /// Handles Feature File related input, output and data migration
    /// </summary>
    public static class FeatureFileHandler
    {
        /// <summary>
        /// Opens and deserializes a feature file xml file
        /// </summary>
        /// <param name="path">Path of xml file</param>
        public static SaveData OpenFeatureFile(string path)
        {
            try
            {
                // Any load failure, including bad XML, is rethrown as IOException with a formatted
                // message, so callers only need to catch one type.
                return (SaveData)XMLHandler.Load(path, typeof(SaveData));
            }
            catch (Exception ex)
            {
                throw new IOException(string.Format(StringsFileHandler.ResourceTextThree, ex.Message));
            }
        }

        /// <summary>
        /// Opens and deserializes a codedLight data xml file
        /// </summary>
        /// <param name="path">Path of xml file</param>
        public static CodedLightData OpenCodedLightFile(string path)
        {
            try
            {
                // IO failures still reach the caller, while any other failure, such as malformed
                // content, gives null, so callers must check for null.
                return (CodedLightData)XMLHandler.Load(path, typeof(CodedLightData));
            }
            catch (IOException)
            {
                throw;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Open a Project File from an XML file.
        /// </summary>
        /// <param name="path"></param>
        /// <returns>A project file</returns>
        /// <exception cref="IOException">Thrown if the project file cannot be read.</exception>
        public static ProjectFile OpenProjectFile(string path)
        {
            try
            {
                // As with feature files, every failure becomes an IOException carrying the inner
                // message.
                return (ProjectFile)XMLHandler.Load(path, typeof(ProjectFile));
            }
            catch (Exception ex)
            {
                throw new IOException(string.Format(StringsFileHandler.ResourceTextThree, ex.Message));
            }
        }

        /// <summary>
        /// Open a Project file from the contents of an XML file stored as a string.
        /// </summary>
        /// <param name="xmlBlob">The contents of the XML file</param>
        /// <returns>A project file</returns>
        /// <exception cref="IOException">Thrown if the project file cannot be read.</exception>
        public static ProjectFile DeserializeProjectFileXmlBlob(string xmlBlob)
        {
            // No wrapping here, so exceptions from the blob deserializer reach the caller
            // unchanged.
            return (ProjectFile)XMLHandler.DeserializeObject(xmlBlob, typeof(ProjectFile));
        }

        /// <summary>
        /// Serializes and saves a feature file
        /// </summary>
        /// <param name="path">Feature file path</param>
        /// <param name="saveData">Feature file save data</param>
        public static void SaveFeatureFile(string path, SaveData saveData)
        {
            try
            {
                XMLHandler.SaveObjectToXml(path, saveData, typeof(SaveData));
            }
            catch (Exception ex)
            {
                throw new IOException(string.Format(StringsFileHandler.ResourceTextFour, ex.Message));
            }
        }

        /// <summary>
        /// Checks if there are duplicate features
        /// </summary>
        /// <param name="saveData">Feature file save data</param>
        public static bool ContainsDuplicateFeatures(SaveData saveData)
        {
            // A feature counts as a duplicate only when both id and extension match; the same id
            // with a different or null extension is distinct, and KeyValuePair equality compares
            // both parts.
            var values = saveData.Features.Select(featureData => new KeyValuePair<string, int?>(featureData.FeatureId, featureData.FeatureIdExtension)).ToList();
            // Distinct on the pairs gives fewer items than the list only when at least one pair
            // repeats; an empty feature list returns false.
            return values.Count != values.Distinct().Count();
        }

        /// <summary>
        /// Convert the indefined Feature Save Data in the SaveData Model
        /// </summary>
        /// <param name="saveData">Feature save data</param>
        /// <param name="isLedOutdoor">Device category</param>
        /// <param name="device">current device</param>
        /// <param name="conversionWarnings">Warnings which needs to be outputted to the exe log</param>
        public static void ConvertFeatureData(SaveData saveData, bool isLedOutdoor, IDevice device, out List<string> conversionWarnings)
        {
            // Unsupported versions throw before any upgrade, so the save data is never partly
            // upgraded.
            if (SaveDataUpgrader.IsVersionSupported(saveData))
            {
                List<string> warnings = new List<string>();
                // The upgrade changes saveData in place and appends to warnings; the out list is
                // set only on success.
                SaveDataUpgrader.UpgradeSaveData(saveData, isLedOutdoor, device, warnings);
                conversionWarnings = warnings;
                return;
            }

            throw new InvalidOperationException(StringsFileHandler.ResourceTextOne);
        }

        /// <summary>
        /// Updates a Coded Light Pwm Config to the viewmodel data from the file 
        /// </summary>
        /// <param name="data">Coded Light Data in *.pwmconfig file</param>
        /// <param name="viewModel">The feature viewmodel</param>
        public static void ConvertCodedLightData(CodedLightData data, CodedLightPwmViewModel viewModel)
        {
            // A file newer than this tool supports is rejected before mapping, so no viewmodel
            // field is touched.
            if (data.FileVersion > data.Version)
            {
                throw new InvalidOperationException(StringsFileHandler.ResourceTextFive);
            }

            data.MapCodedLightToViewModel(viewModel);
        }
    }
}
