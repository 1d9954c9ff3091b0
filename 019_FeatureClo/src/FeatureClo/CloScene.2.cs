/*
 * Mutable pair of a scene's time and dim level, stored without any range checks.
 */
namespace FeatureClo {
	public class CloScene {
		public CloScene(int time, int dimLevel) {
			this.Time = time;
			this.DimLevel = dimLevel;
		}

		/// <summary>
		/// Written to the burning-time column when CloScript stores scenes as table rows.
		/// </summary>
		public int Time {
			get;
			set;
		}

		public int DimLevel {
			get;
			set;
		}
	}
}
