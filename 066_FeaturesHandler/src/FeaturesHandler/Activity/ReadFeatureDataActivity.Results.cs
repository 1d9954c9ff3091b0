using System.Collections.Generic;
using FeatureGenerics;

namespace FeaturesHandler.Activity
{
    public partial class ReadFeatureDataActivity
    {
        /// <summary>
        /// Keeps the results of the group just read (a new list from the first group on) and reads
        /// the next group.
        /// </summary>
        private void masterFeatureHandler_ActionDone(object sender, MasterFeatureHandlerResultEventArgs e)
        {
            if (_currentFeatureHandler == _featuresToRead.First)
            {
                _results = new List<ResultEventArgs>();
            }

            _results.AddRange(e.ResultEventArgs);
            ReadNextFeatureHandler();
        }
    }
}
