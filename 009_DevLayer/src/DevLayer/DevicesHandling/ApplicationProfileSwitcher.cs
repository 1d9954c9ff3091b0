using Utility;

namespace DevLayer.DevicesHandling
{
    /// <summary>
    /// The program variant the device layer currently works for; the host switches it at start.
    /// </summary>
    public static class ApplicationProfileSwitcher
    {
        private static ApplicationProfile _currentProfile;

        public static ApplicationProfile GetCurrentProfile()
        {
            return _currentProfile;
        }

        public static void SwitchProfile(ApplicationProfile profile)
        {
            _currentProfile = profile;
        }
    }
}
