using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FeatureClo {
	/// <summary>
	/// Represents a scene in the clo feature.
	/// </summary>
	public class CLOScene : Parameter, IComparable {
		/// <summary>
		/// Step size is kept outside the Parameter objects, so the copy constructor must be given
		/// it explicitly.
		/// </summary>
		private readonly int _stepSize;
		/// <summary>
		/// Keyed by ParameterKeys. Equals looks up the other scene's parameters by these same keys.
		/// </summary>
		private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();
		private readonly Parameter<int> _workingHours = new Parameter<int>(ParameterKeys.StepKey, Strings.CloWorkingHoursReadableName) { Unit = FeatureGenericStrings.ViewModel_Hours };
		private readonly Parameter<int> _dimLevel = new Parameter<int>(ParameterKeys.DimLevelKey, Strings.CloDimLevelReadableName) { Unit = FeatureGenericStrings.ViewModel_Percentage };

		public CLOScene(int stepSize, int maxBurningHours, int maxDimLevel)
			: base(Strings.CloSceneReadableName, "") {
			// The map holds references to the parameter objects, so the Min/Max values set below
			// are visible through it. AddParams throws on a second call because the keys would be
			// duplicated.
			this.AddParams();

			this._stepSize = stepSize;
			this._workingHours.Min = 0;
			this._workingHours.Max = maxBurningHours;
			this._dimLevel.Min = 0;
			this._dimLevel.Max = maxDimLevel;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CLOScene"/> class from an existing object.
		/// Only used by the Clone method.
		/// </summary>
		/// <param name="scene">The existing object to Clone.</param>
		/// <param name="stepSize">The step size to use. Force this value because Parameter can't contain stepSize, so Clone can't function without it.</param>
		public CLOScene(CLOScene scene, int stepSize)
			: base(scene.Name, "") {
			this._stepSize = stepSize;
			// The clones replace the field-initialized parameters before AddParams runs. This way
			// the map holds the clones and not the discarded initial instances.
			this._workingHours = (Parameter<int>)scene.WorkingHours.Clone();
			this._dimLevel = (Parameter<int>)scene.DimLevel.Clone();

			this.AddParams();
		}

		/// <summary>
		/// Gets the working hours.
		/// </summary>
		public Parameter<int> WorkingHours {
			get {
				return this._workingHours;
			}
		}

		/// <summary>
		/// Gets the dim-level.
		/// </summary>
		public Parameter<int> DimLevel {
			get {
				return this._dimLevel;
			}
		}

		/// <summary>
		/// Gets the step size.
		/// </summary>
		public int StepSize {
			get {
				return this._stepSize;
			}
		}

		/// <summary>
		/// Gets whether this scene is valid.
		/// </summary>
		public override bool IsValid {
			get {
				// All parameters are ANDed together, so one invalid parameter makes the scene
				// invalid.
				bool valid = true;
				foreach (Parameter param in this._parameters.Values) {
					valid &= param.IsValid;
				}

				return valid;
			}
		}

		internal Dictionary<string, Parameter> ParameterMap {
			get {
				return this._parameters;
			}
		}

		/// <summary>
		/// Returns a string representation of the object.
		/// </summary>
		/// <returns>The string representation of the object.</returns>
		public override string ToString() {
			string output = string.Empty;
			output += string.Format(this.DimLevel.Name + ": " + this.DimLevel.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine);
			output += string.Format(this.WorkingHours.Name + ": " + this.WorkingHours.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine);

			return output;
		}

		/// <summary>
		/// Copies the content of the given parameter into this Parameter.
		/// </summary>
		/// <param name="other">The parameter to copy from.</param>
		public override void Copy(Parameter other) {
			// Throws InvalidCastException if other is not a CLOScene. Only values are copied; step
			// size stays as it is.
			CLOScene otherScene = (CLOScene)other;
			this._workingHours.Copy(otherScene.WorkingHours);
			this._dimLevel.Copy(otherScene.DimLevel);
		}

		/// <summary>
		/// Used to sort the CLOScene list, sorts the list by the working hours.
		/// </summary>
		/// <param name="obj">An object to compare with this.</param>
		/// <returns>Zero if obj equals this; -1 if the working hours of obj is greater than this; 1 if the working hours of obj is less than this.</returns>
		public int CompareTo(object obj) {
			// Throws for a non-CLOScene. Scenes with equal working hours compare as 0 whatever
			// their dim level, so sorting does not order them by dim level.
			CLOScene other = (CLOScene)obj;
			if (other.WorkingHours.Value > this._workingHours.Value) {
				return -1;
			}
			else if (other.WorkingHours.Value < this._workingHours.Value) {
				return 1;
			}
			else {
				return 0;
			}
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		/// <remarks>
		/// This method just returns a call to the copy constructor. The Clone() method in SerializableVariable cannot be used because
		/// IEditableObject is used in scene editing and cancel editing calls the Clone() method, setting the type to SerializableVariable.
		/// </remarks>
		public override object Clone() {
			return new CLOScene(this, this._stepSize);
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="other">The object to compare with the current object.</param>
		/// <returns>
		/// true if the specified object  is equal to the current object; otherwise, false.
		/// </returns>
		public override bool Equals(Parameter other) {
			CLOScene otherScene = other as CLOScene;
			if (otherScene == null) {
				return false;
			}

			bool valid = true;
			foreach (KeyValuePair<string, Parameter> keyValuePair in this._parameters) {
				// Both maps are filled by AddParams with the same keys, so the lookup finds each
				// key.
				valid &= keyValuePair.Value.Equals(otherScene.ParameterMap[keyValuePair.Key]);
			}

			// Unlike Equals(object), this overload also requires equal step sizes.
			if (valid && this._stepSize.Equals(otherScene._stepSize)) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>
		/// true if the specified object  is equal to the current object; otherwise, false.
		/// </returns>
		public override bool Equals(object obj) {
			CLOScene otherScene = obj as CLOScene;
			if (otherScene == null) {
				return false;
			}

			bool valid = true;

			foreach (KeyValuePair<string, Parameter> keyValuePair in this._parameters) {
				valid &= keyValuePair.Value.Equals(otherScene.ParameterMap[keyValuePair.Key]);
			}

			return valid;
		}

		/// <summary>
		/// Serves as a hash function for a particular type. 
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode() {
			// A constant hash keeps equal scenes hashing equal even while their values are edited.
			// All scenes share one bucket.
			return 1;
		}

		/// <summary>
		/// Clips the working hours and checks if all parameters are valid.
		/// </summary>
		public override void Clip() {
			// Each parameter is clipped first, so the step adjustment below works on an in-range
			// value.
			foreach (Parameter param in this._parameters.Values) {
				param.Clip();
			}

			// Force Working hours to be a multiple of step size
			if (this._workingHours.Status == ParameterStatus.Valid) {
				if (((this._workingHours.Value % this._stepSize) != 0)) {
					double hours = (double)this._workingHours.Value / this._stepSize;
					int roundedHours = (int)Math.Round(hours);
					this._workingHours.Value = roundedHours * this._stepSize;

					// Recall validation to update messages
					this._workingHours.Validate();
				}
			}

			// The scene status combines every parameter's status after the changes above.
			this._status = ViewModelUtility.GetCombinedStatus(this._parameters.Values.ToList(), ref this._message);
		}

		/// <summary>
		/// Checks if all parameters are valid.
		/// </summary>
		public override void Validate() {
			foreach (Parameter param in this._parameters.Values) {
				param.Validate();
			}

			// Force Working hours to be a multiple of step size
			if (this._workingHours.Status == ParameterStatus.Valid) {
				// Validate only flags a value that is not a multiple of the step size. Clip is
				// what changes it.
				if ((this.WorkingHours.Value % this._stepSize) != 0) {
					this._workingHours.Status = ParameterStatus.Message;
					this._workingHours.StatusMessage = Strings.CloWorkingHoursNotMultipleOfStepSize + this._stepSize;
				}
			}

			this._status = ViewModelUtility.GetCombinedStatus(this._parameters.Values.ToList(), ref this._message);
		}

		/// <summary>
		/// Serializes the data in this instance.
		/// </summary>
		/// <returns>Serialized data in this instance</returns>
		public override SerializedFeatureItemData Serialize() {
			// One item per parameter, in the dictionary's enumeration order.
			SerializedFeatureItemData serializedData = new SerializedFeatureItemData(this.ReadableName, "", "", null);
			foreach (Parameter param in this._parameters.Values) {
				serializedData.ItemValues.Add(param.Serialize());
			}

			return serializedData;
		}

		private void AddParams() {
			this._parameters.Add(ParameterKeys.StepKey, this._workingHours);
			this._parameters.Add(ParameterKeys.DimLevelKey, this._dimLevel);
		}
	}
}
