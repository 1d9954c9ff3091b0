/*
 * Holds the overall outcome of a generation run: a success flag, the saved file data and one entry
 * per feature.
 */
using System.Collections.Generic;
using FeatureGenerics.FileHandler;

namespace FeaturesHandler
{
    public class FeatureFileGeneratorResult
    {
        internal FeatureFileGeneratorResult()
        {
            // Starts empty so entries can be added without a null check.
            this.ResultPerFeature = new List<FeatureGeneratorResultPerFeature>();
        }

        public bool Succeeded { get; internal set; }
        public SaveData FeatureFileData { get; internal set; }
        public List<FeatureGeneratorResultPerFeature> ResultPerFeature { get; internal set; }
    }
}
