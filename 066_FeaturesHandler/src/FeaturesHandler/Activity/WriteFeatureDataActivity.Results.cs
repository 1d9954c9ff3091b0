using System.Collections.Generic;
using FeatureGenerics;

namespace FeaturesHandler.Activity
{
    public partial class WriteFeatureDataActivity
    {
        /// <summary>
        /// Keeps the results of the group just written (a new list from the first group on) and
        /// writes the next group, or ends the write after the last one.
        /// </summary>
        private void DeviceFeatureHandlerActionDone(object sender, MasterFeatureHandlerResultEventArgs e)
        {
            if (_currentFeatureHandler == _currentFeatureHandler.List.First)
            {
                _results = new List<ResultEventArgs>();
            }

            _results.AddRange(e.ResultEventArgs);
            var next = _currentFeatureHandler.Next;
            if (next != null)
            {
                FeatureHandler(next);
                return;
            }

            SucceededWriting();
        }
    }
}
