/*
 * An immutable tag that identifies a queued feature operation by feature name, read/write status
 * and network node. Two tags are equal when all three match, with nodes compared through their own
 * Equals.
 */
using System;

namespace FeatureGenerics
{
	internal class FeatureSubQueueTag
	{
		#region Internal Properties
		internal string FeatureName => _featureName;
		internal CommLayerInterface.ReadWriteStatus EProcessStatus => _readWriteStatus;
		internal NetworkLayout.NetworkNode Node => _node;
		#endregion // Internal Properties

		#region Local Data
		private readonly string _featureName;
		private readonly CommLayerInterface.ReadWriteStatus _readWriteStatus;
		private readonly NetworkLayout.NetworkNode _node;
		#endregion // Local Data

		#region Type Constructor
		public FeatureSubQueueTag(string featureName, CommLayerInterface.ReadWriteStatus readWriteStatus, NetworkLayout.NetworkNode node)
		{
			_featureName = featureName;
			_readWriteStatus = readWriteStatus;
			_node = node;
		}
		#endregion // Type Constructor

		#region Menthods
		public override bool Equals(object obj)
		{
			var key = obj as FeatureSubQueueTag;

			return key != null && FeatureName == key.FeatureName && EProcessStatus == key.EProcessStatus && Node.Equals(key.Node);
		}

		public override int GetHashCode()
		{
			// The node is left out of the hash. Equal tags still hash alike, because equality also
			// requires matching name and status, and tags that differ only by node simply collide.
			return (FeatureName?.GetHashCode() ?? 0) ^ EProcessStatus.GetHashCode();
		}
		#endregion // Menthods
	}
}
