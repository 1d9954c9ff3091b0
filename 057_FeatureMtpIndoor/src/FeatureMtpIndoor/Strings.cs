using System.CodeDom.Compiler;
using System.Resources;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;

namespace FeatureMtpIndoor
{
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	internal class Strings
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal Strings()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (Strings.resourceMan == null)
				{
					ResourceManager result = new ResourceManager(ColumnNameTable.fr(26572), typeof(Strings).Assembly);
					Strings.resourceMan = result;
				}
				return Strings.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return Strings.resourceCulture;
			}
			set
			{
				Strings.resourceCulture = value;
			}
		}

		internal static string LocalizedText01
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(26405), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText02
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(26388), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText03
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(26368), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText04
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(26378), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText05
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(26492), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText06
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(26470), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText07
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(26453), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText08
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(26437), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText09
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(24756), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText10
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(24747), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText11
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(24713), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText12
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(24790), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText13
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(24634), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText14
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(24576), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText15
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(24685), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText16
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(24652), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText17
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(24994), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText18
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(24960), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText19
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(25064), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText20
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(25039), Strings.resourceCulture);
			}
		}

		internal static string LocalizedText21
		{
			get
			{
				return Strings.ResourceManager.GetString(ColumnNameTable.fr(24867), Strings.resourceCulture);
			}
		}
	}
}
