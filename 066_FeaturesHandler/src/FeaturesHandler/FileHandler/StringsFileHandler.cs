using System.Data;
using System.Resources;
using System.Reflection;
using System.Globalization;
namespace FeaturesHandler.FileHandler
{
    /// <summary>
    /// <para>
    /// Purpose: Class holding string resources.
    /// </para>
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class StringsFileHandler
    {
        /// <summary>
        /// the resource manager.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// the resource culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Initializes new instance of the <see cref="StringsFileHandler"/> class.
        /// </summary>
        internal StringsFileHandler()
        {
        }

        /// <summary>
        /// Gets the cached resource manager.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ActiveResourceManager
        {
            get
            {
                // The manager is created lazily on first access and then reused; two threads
                // arriving together may each build one, and the last assignment wins, which is
                // harmless because both read the same resources.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name comes from StringResolver and must match the embedded resource
                    // name in this assembly, or every lookup below fails at run time.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(global::StringResolver.GetString(1988), typeof(StringsFileHandler).Assembly);
                    resourceMan = temp;
                }

                return resourceMan;
            }
        }

        /// <summary>
        /// Gets or sets the culture used for resource lookups.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo ResourceCulture
        {
            get
            {
                // Null here means lookups use the current UI culture of the calling thread.
                return resourceCulture;
            }

            set
            {
                // Setting this changes the culture for every property of this class at once, since
                // the field is static and shared.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Looks up a localized string.
        /// </summary>
        internal static string ResourceTextOne
        {
            // GetString returns null when the key is absent for this culture and all its
            // fallbacks, so callers may receive null.
            get { return ActiveResourceManager.GetString(global::StringResolver.GetString(1045), resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string.
        /// </summary>
        internal static string ResourceTextTwo
        {
            get { return ActiveResourceManager.GetString(global::StringResolver.GetString(1029), resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string.
        /// </summary>
        internal static string ResourceTextThree
        {
            get { return ActiveResourceManager.GetString(global::StringResolver.GetString(1130), resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string.
        /// </summary>
        internal static string ResourceTextFour
        {
            get { return ActiveResourceManager.GetString(global::StringResolver.GetString(1112), resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string.
        /// </summary>
        internal static string ResourceTextFive
        {
            get { return ActiveResourceManager.GetString(global::StringResolver.GetString(1094), resourceCulture); }
        }
    }
}
