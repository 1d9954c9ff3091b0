using NetworkLayout;
using System;

namespace FeatureGenerics.Scripts
{
	/// <summary>
	/// Carries the outcome of one feature's read or write against one node; all values are fixed at
	/// construction.
	/// </summary>
	public class FeatureEventArgs : EventArgs
	{
		#region Public Properties
		public string FeatureName { get; private set; }

		public bool Result { get; private set; }

		public NetworkNode Node { get; private set; }
		#endregion // Public Properties

		#region Type Constructor
		/// <param name="featureName">Name of the feature, which results came from</param>
		/// <param name="result">True, if the read/write was successful, false otherwise</param>
		/// <param name="node">The network node, to which reading or writing was performed</param>
		public FeatureEventArgs(string featureName, bool result, NetworkNode node)
		{
			FeatureName = featureName;
			Result = result;
			Node = node;
		}
		#endregion // Type Constructor
	}
}
