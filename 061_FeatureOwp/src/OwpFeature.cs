using System;

namespace FeatureOwp
{
    /// <summary>
    /// This class represent a feature in the owp state. But without any current information.
    /// Only the id of the feature
    /// </summary>
    public class OwpFeature
    {
        public OwpFeature(string featureId, bool selected = false)
        {
            this.FeatureId = featureId;
            this.Selected = selected;
        }

        /// <summary>
        /// Copies the id and the selected value. The given feature must not be null.
        /// </summary>
        public OwpFeature(OwpFeature feature)
        {
            this.FeatureId = feature.FeatureId;
            this.Selected = feature.Selected;
        }

        /// <summary>
        /// Gets the feature id of the specific feature.
        /// </summary>
        public string FeatureId { get; private set; }

        /// <summary>
        /// Gets or sets the selected value of the specific feature.
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// Clones the current <see cref="OwpFeature"/>.
        /// </summary>
        /// <returns>The cloned <see cref="OwpFeature"/>.</returns>
        public OwpFeature Clone()
        {
            // The clone is a separate object, so changing its Selected value leaves the original
            // unchanged.
            return new OwpFeature(this);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object. 
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>True if the feature id and the selected value are equal; otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // The "as" cast gives null for other types and for null, so those compare unequal;
            // subclasses of OwpFeature are still accepted.
            OwpFeature other = obj as OwpFeature;
            // Two features are equal only when both the id and the selected value match. FeatureId
            // must not be null here, because Equals is called on it directly.
            if ((other != null) && (FeatureId.Equals(other.FeatureId))) return Selected.Equals(other.Selected);
            else return false;
        }

        public override int GetHashCode()
        {
            return (FeatureId == null ? 0 : FeatureId.GetHashCode()) ^ Selected.GetHashCode();
        }
    }
}
