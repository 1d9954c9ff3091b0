/*
 * Assembly-level attribute that records a simple integer major version number, which is exposed
 * through SimpleVersionMajor.
 */
#region Using Directives

using System;

#endregion

namespace Utility.AssemblyInfoAttributes 
	{
	[AttributeUsage(AttributeTargets.Assembly)]
	public class SimpleVersionMajorAttribute : Attribute
		{
		public SimpleVersionMajorAttribute(int simpleVersionMajor)
			{
			SimpleVersionMajor = simpleVersionMajor;
			}

		public int SimpleVersionMajor { get;}
		}
	}
