using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;

namespace FeatureInterfaceSelection
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[DebuggerNonUserCode()]
	internal class Strings
	{
		private static ResourceManager resourceMan;

		private static System.Globalization.CultureInfo resourceCulture;

		internal Strings()
		{
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManagerInstance
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager(StringResourceLoader.LookupString(29576), typeof(Strings).Assembly);
				}
				return resourceMan;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo ResourceCulture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static string LocalizedStringOne => ResourceManagerInstance.GetString(StringResourceLoader.LookupString(29610), resourceCulture);

		internal static string LocalizedStringTwo => ResourceManagerInstance.GetString(StringResourceLoader.LookupString(29303), resourceCulture);

		internal static string LocalizedStringThree => ResourceManagerInstance.GetString(StringResourceLoader.LookupString(29212), resourceCulture);

		internal static string LocalizedStringFour => ResourceManagerInstance.GetString(StringResourceLoader.LookupString(29221), resourceCulture);

		internal static string LocalizedStringFive => ResourceManagerInstance.GetString(StringResourceLoader.LookupString(29424), resourceCulture);

		internal static string LocalizedStringSix => ResourceManagerInstance.GetString(StringResourceLoader.LookupString(29312), resourceCulture);
	}
}
