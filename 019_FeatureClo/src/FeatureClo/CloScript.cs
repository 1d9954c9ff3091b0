using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.Scripts;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Utility;

namespace FeatureClo {
	public abstract class CloScript : FeatureScript {
		/// <summary>
		/// Scene lists are padded up to this count before writing, and longer lists are rejected.
		/// </summary>
		private const int MAX_NUMBER_OF_SCENES = 16;

		/// <summary>
		/// Reads the enabled data from the network.
		/// </summary>
		/// <param name="node">The selected node.</param>
		protected abstract void ReadEnabledData(NetworkLayout.NetworkNode node);

		/// <summary>
		/// Reads the values data from the network.
		/// </summary>
		/// <param name="node">The selected node.</param>
		protected abstract void ReadValuesData(NetworkLayout.NetworkNode node);

		/// <summary>
		/// Writes the enabled data to the network.
		/// </summary>
		/// <param name="enabled">The value to write.</param>
		/// <param name="node">The node to write to.</param>
		protected abstract void WriteEnabledData(bool enabled, NetworkLayout.NetworkNode node);

		/// <summary>
		/// Writes the values data to the network.
		/// </summary>
		/// <param name="scenes">The scenes to write.</param>
		/// <param name="node">The node to write to.</param>
		protected abstract void WriteValuesData(List<CloScene> scenes, NetworkLayout.NetworkNode node);

		/// <summary>
		/// Handles the enabled data coming from the network.
		/// </summary>
		/// <param name="message">The message with the data.</param>
		protected abstract void HandleEnabledData(CommunicationMessage message);

		/// <summary>
		/// Handles the values data coming from the network.
		/// </summary>
		/// <param name="message">The message with the data.</param>
		protected abstract void HandleValuesData(CommunicationMessage message);

		/// <summary>
		/// Initializes a new instance of the CloScript class.
		/// </summary>
		/// <param name="commManager">Reference to the communication manager.</param>
		protected CloScript(ICommunicationManager commManager)
			: base(commManager, null) {
			DataTable enabled = new DataTable(FeatureSet.Clo.Enabled);
			enabled.Columns.Add(FeatureSet.Clo.Enabled, typeof(bool));

			DataTable values = new DataTable(FeatureSet.Clo.Values);
			// Column order is time, then dim level, matching the rows added in StoreValuesData.
			values.Columns.Add(FeatureSet.Clo.BurningTime, typeof(int));
			DataColumn valueColumn = values.Columns.Add(FeatureSet.Clo.DimLevel, typeof(int));

			this.FeatureData.Add(FeatureSet.Clo.Enabled, enabled);
			this.FeatureData.Add(FeatureSet.Clo.Values, values);
		}

		/// <summary>
		/// Reads the enabled data.
		/// </summary>
		public void ReadEnabled(NetworkNode node) {
			// Cached rows are cleared before queuing, so stale data never mixes with the incoming
			// result. Reads are queued as Success and writes as Pending.
			this.FeatureData[Utility.FeatureSet.Clo.Enabled].Clear();
			QueueAction(() => this.ReadEnabledData(node), FeatureSet.Clo.Enabled, ReadWriteStatus.Success, node);
		}

		/// <summary>
		/// Writes enabled.
		/// </summary>
		/// <param name="enabled">Whether CLO is enabled.</param>
		public void WriteEnabled(bool enabled, NetworkNode node) {
			this.FeatureData[Utility.FeatureSet.Clo.Enabled].Rows.Clear();
			QueueAction(() => this.WriteEnabledData(enabled, node), FeatureSet.Clo.Enabled, ReadWriteStatus.Pending, node);
		}

		/// <summary>
		/// Reads the CLO values.
		/// </summary>
		public void ReadValues(NetworkLayout.NetworkNode node) {
			DataTable values = this.FeatureData[FeatureSet.Clo.Values];
			values.Clear();
			QueueAction(() => this.ReadValuesData(node), FeatureSet.Clo.Values, ReadWriteStatus.Success, node);
		}

		/// <summary>
		/// Writes the CLO values.
		/// </summary>
		/// <param name="scenes">The scenes to be written.</param>
		/// <param name="node">The network node to be written to.</param>
		public void WriteValues(List<CloScene> scenes, NetworkNode node) {
			// These checks must come first: AddMissingScenes calls Last(), which throws on an
			// empty list.
			if (scenes == null) {
				throw new ArgumentNullException("scenes parameter is null in CloScript");
			}
			else if (!scenes.Any()) {
				throw new ArgumentException(Strings.CloNotEnoughScenes);
			}
			else if (scenes.Count > MAX_NUMBER_OF_SCENES) {
				throw new ArgumentException(string.Format(Strings.CloTooManyScenes, MAX_NUMBER_OF_SCENES));
			}

			// Duplicates are removed before padding, so the list never exceeds the limit. For
			// example, 3 distinct scenes get 13 copies of the last one.
			List<CloScene> newScenesList = CloUtility.RemoveDuplicateScenes(scenes);

			this.AddMissingScenes(newScenesList);

			// The cached values are dropped so the table no longer shows pre-write data.
			this.FeatureData[FeatureSet.Clo.Values].Clear();

			this.QueueAction(() => this.WriteValuesData(newScenesList, node), FeatureSet.Clo.Values, ReadWriteStatus.Pending, node);
		}

		protected void StoreValuesData(List<CloScene> scenes) {
			// Incoming data is deduplicated too, so the table holds each scene once.
			foreach (CloScene scene in CloUtility.RemoveDuplicateScenes(scenes)) {
				this.FeatureData[FeatureSet.Clo.Values].Rows.Add(new object[] { scene.Time, scene.DimLevel });
			}
		}

		protected void StoreEnabledData(bool enabled) {
			this.FeatureData[FeatureSet.Clo.Enabled].Rows.Add(new object[] { enabled });
		}

		/// <summary>
		/// Duplicates the last scene until there are 16 scenes.
		/// </summary>
		/// <param name="scenes">The scenes.</param>
		private void AddMissingScenes(List<CloScene> scenes) {
			// The padding copies the final scene, so the list must not be empty.
			CloScene lastScene = scenes.Last();
			while (scenes.Count < MAX_NUMBER_OF_SCENES) {
				scenes.Add(new CloScene(lastScene.Time, lastScene.DimLevel));
			}
		}
	}
}
