using System;

namespace FeatureDynadimmer
{
    public class DemoEventArgs : EventArgs
    {
        public int LightLevel { get; set; }
    }
}
