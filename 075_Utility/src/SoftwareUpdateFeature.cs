/*
 * Software update keys come from v.dq, re-evaluated on every read. They cover page state, device
 * update state and firmware id, device information, enabling update and write, page, finishing the
 * update, and version.
 */
using System;

namespace Utility
{
    public class SoftwareUpdateFeature : IFeatures
    {
        /// <summary>
        /// FeatureId, LongName and ShortName all pass 5044.
        /// </summary>
        public string FeatureId { get { return v.dq(5044); } }
        public string LongName { get { return v.dq(5044); } }
        public string ShortName { get { return v.dq(5044); } }
        public string PagesState { get { return v.dq(4677); } }
        public string DeviceUpdateState { get { return v.dq(4690); } }
        public string DeviceFirmwareUpdateId { get { return v.dq(4704); } }
        public string DeviceInformation { get { return v.dq(4617); } }
        public string EnableUpdate { get { return v.dq(4639); } }
        public string EnableWrite { get { return v.dq(4642); } }
        public string Page { get { return v.dq(4657); } }
        public string FinishUpdate { get { return v.dq(4660); } }
        public string Version { get { return v.dq(11333); } }
    }
}
