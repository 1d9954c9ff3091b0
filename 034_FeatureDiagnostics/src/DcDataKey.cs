/*
 * Identifies one field of one data container on one network node, so the three can serve together
 * as a dictionary or set key; two keys are equal only when field, container and node all match.
 */
using NetworkLayout;

namespace FeatureDiagnostics {
    public class DcDataKey {
        public NetworkNode Node { get; set; }
        public string DataContainer { get; set; }
        public string Field { get; set; }

        public override bool Equals(object obj) {
            var key = obj as DcDataKey;
            if (key == null) {
                return false;
            }
            if (key.Field == Field && key.DataContainer == DataContainer) {
                return key.Node == Node;
            }

            return false;
        }

        /// <summary>
        /// Node is not hashed, so keys differing only by node collide but stay consistent with
        /// Equals.
        /// </summary>
        public override int GetHashCode() {
            var hash = 5;
            hash = hash * 37 + DataContainer.GetHashCode();
            hash = hash * 37 + Field.GetHashCode();

            return hash;
        }

    }
}
