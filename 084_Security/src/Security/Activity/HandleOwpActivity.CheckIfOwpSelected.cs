using System.Linq;
using FeatureOwp;

namespace Security.Activity
{
    public partial class HandleOwpActivity
    {
        /// <summary>
        /// Whether the OWP feature read back from the device still protects any feature (versions
        /// above 3 keep a list of protected features instead of one enabled flag).
        /// </summary>
        private bool CheckIfOwpSelected()
        {
            return _owpFeatureInfo.ViewModel is OwpViewModelData owp && owp.Features.Any(f => f.Selected);
        }
    }
}
