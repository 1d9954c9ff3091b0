/*
 * Assembly-level attribute that stores a profile string, which is read back through Profile.
 */
#region Using Directives

using System;

#endregion

namespace Utility.AssemblyInfoAttributes 
	{
	[AttributeUsage(AttributeTargets.Assembly)]
	public class ProfileAttribute : Attribute
		{
		public ProfileAttribute(string profile)
			{
			Profile = profile;
			}

		public string Profile { get; }
		}
	}
