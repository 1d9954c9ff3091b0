/*
 * Assembly-level attribute that carries a boolean time-bomb flag; derived classes may override
 * TimeBomb.
 */
#region Using Directives

using System;


#endregion

namespace Utility.AssemblyInfoAttributes 
	{
	[AttributeUsage(AttributeTargets.Assembly)]
	public class TimeBombAttribute : Attribute
		{
		public TimeBombAttribute(bool timeBomb)
			{
			TimeBomb = timeBomb;
			}

		public virtual bool TimeBomb { get;}
		}
	}
