using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;
using FeatureGenerics;
using Utility;

namespace FeatureMinDimLevel1To10V
{
	/// <summary>
	/// Model of the shared feature minimum dim level 1 10V
	/// </summary>
	public class MinDimLevel1To10VViewModelData : FeatureViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MinDimLevel1To10VViewModelData"/> class.
		/// </summary>
		/// <param name="featureId">The feature ID.</param>
		/// <param name="readableName">The readable name.</param>
		/// <param name="featureVersion">The feature version.</param>
		/// <param name="featureIdExtension">The a specific id for the feature. The simplest valid model is not to use this property, but when using more than one similar feature
		/// within a device this property can be used to make the feature id of each of this unique.</param>
		public MinDimLevel1To10VViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
		{
			// The parameter dictionary must exist before the casts below, which index it by id and
			// would otherwise fail.
			InitializeParameterDictionary();

			HasEnabled = true;
			HasDimToOff = true;

			// Each default property returns a new dictionary, so this instance owns its lists and
			// edits do not leak into other instances.
			AvailableCurves = MinDimLevel1To10VViewModelDefaults.CurveSelectionDefaults;
			AvailableFadeTimes = MinDimLevel1To10VViewModelDefaults.FadeTimeDefaults;

			((Parameter<int>)Parameters[ParameterIds.LightLevelId]).Min = 2;
			((Parameter<int>)Parameters[ParameterIds.LightLevelId]).Max = 6;
			((Parameter<int>)Parameters[ParameterIds.LightLevelId]).Value = 2;

			((Parameter<byte>)Parameters[ParameterIds.CurveSelectionId]).Min = 0;
			((Parameter<byte>)Parameters[ParameterIds.CurveSelectionId]).Max = 5;
			((Parameter<byte>)Parameters[ParameterIds.CurveSelectionId]).Value = 2;

			((Parameter<bool>)Parameters[ParameterIds.EnabledDimToOffId]).Min = true;
			((Parameter<bool>)Parameters[ParameterIds.EnabledDimToOffId]).Max = false;
			((Parameter<bool>)Parameters[ParameterIds.EnabledDimToOffId]).Value = true;

			// The fade-time parameters range from the smallest to the largest key in the defaults;
			// with the current keys that is 0 to 5.
			byte minLevel = MinDimLevel1To10VViewModelDefaults.FadeTimeDefaults.Keys.Min();
			byte maxLevel = MinDimLevel1To10VViewModelDefaults.FadeTimeDefaults.Keys.Max();

			((Parameter<byte>)Parameters[ParameterIds.FadeOnTimeId]).Min = minLevel;
			((Parameter<byte>)Parameters[ParameterIds.FadeOnTimeId]).Max = maxLevel;
			((Parameter<byte>)Parameters[ParameterIds.FadeOnTimeId]).Value = 2;
			((Parameter<byte>)Parameters[ParameterIds.FadeOffTimeId]).Min = minLevel;
			((Parameter<byte>)Parameters[ParameterIds.FadeOffTimeId]).Max = maxLevel;
			((Parameter<byte>)Parameters[ParameterIds.FadeOffTimeId]).Value = 3;

			// Validation is reached through these delegates; the copy constructor sets them again
			// because it does not run this constructor.
			ValidateModelDelegate = MinDimLevelValidation.ValidateViewModel;
			CorrectModelDelegate = MinDimLevelValidation.CorrectViewModel;
		}

		/// <summary>
		/// Used by Clone. The curve and fade-time dictionaries are copied into new instances so
		/// that the clone and the source do not share them.
		/// </summary>
		private MinDimLevel1To10VViewModelData(MinDimLevel1To10VViewModelData model)
			: base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
		{
			InitializeParameterDictionary();
			// Parameters are created first so that base.Copy has a target for each value it
			// copies.
			base.Copy(model);

			OriginalMinDimLevel = model.OriginalMinDimLevel;
			AvailableCurves = new Dictionary<byte, string>(model.AvailableCurves);
			AvailableFadeTimes = new Dictionary<byte, string>(model.AvailableFadeTimes);
			HasCurveSelection = model.HasCurveSelection;
			HasDimToOff = model.HasDimToOff;

			ValidateModelDelegate = MinDimLevelValidation.ValidateViewModel;
			CorrectModelDelegate = MinDimLevelValidation.CorrectViewModel;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance has curve selection.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance has curve selection; otherwise, <c>false</c>.
		/// </value>
		public bool HasCurveSelection { get; set; }

		/// <summary>
		/// Gets or sets the original min dim level.
		/// </summary>
		/// <value>
		/// the original min dim level.
		/// </value>
		public int OriginalMinDimLevel { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance has dim to off.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance has dim to off; otherwise, <c>false</c>.
		/// </value>
		public bool HasDimToOff { get; set; }

		/// <summary>
		/// Gets the light level.
		/// </summary>
		public Parameter<int> LightLevel
		{
			get { return (Parameter<int>)Parameters[ParameterIds.LightLevelId]; }
		}

		/// <summary>
		/// Gets the curve selection
		/// </summary>
		public Parameter<byte> CurveSelection
		{
			get { return (Parameter<byte>)Parameters[ParameterIds.CurveSelectionId]; }
		}

		/// <summary>
		/// Gets the enabled dim to off.
		/// </summary>
		public Parameter<bool> EnabledDimToOff
		{
			get { return (Parameter<bool>)Parameters[ParameterIds.EnabledDimToOffId]; }
		}

		/// <summary>
		/// Gets the fade on time.
		/// </summary>
		public Parameter<byte> FadeOnTime
		{
			get { return (Parameter<byte>)Parameters[ParameterIds.FadeOnTimeId]; }
		}

		/// <summary>
		/// Gets the fade off time.
		/// </summary>
		public Parameter<byte> FadeOffTime
		{
			get { return (Parameter<byte>)Parameters[ParameterIds.FadeOffTimeId]; }
		}

		/// <summary>
		/// Gets or sets the available curves.
		/// </summary>
		public Dictionary<byte, string> AvailableCurves { get; set; }

		/// <summary>
		/// Gets or sets the available fade times.
		/// </summary>
		public Dictionary<byte, string> AvailableFadeTimes { get; set; }

		/// <summary>
		/// Creates a clone.
		/// </summary>
		/// <returns>A clone of this object.</returns>
		public override object Clone()
		{
			return new MinDimLevel1To10VViewModelData(this);
		}

		/// <summary>
		/// Gets the selected light dimming curve.
		/// </summary>
		/// <returns>The selected light dimming curve. If the curve cannot be determined, an unknown curve text will be returned.</returns>
		public string GetSelectedCurve()
		{
			// Any key not in AvailableCurves, including a null list, is not handled here; a
			// missing key gives the unknown-curve text instead of an exception.
			if (AvailableCurves.ContainsKey(CurveSelection.Value))
			{
				return AvailableCurves[CurveSelection.Value];
			}

			return Strings.FeatureText12;
		}

		/// <summary>
		/// Gets the selected fade on time.
		/// </summary>
		/// <returns>The selected fade on time. If the time cannot be determined, an unknown interval text will be returned.</returns>
		public string GetSelectedFadeOnTime()
		{
			// An unknown key gives the unknown-interval text; the fade-off lookup below works the
			// same way.
			if (AvailableFadeTimes.ContainsKey(FadeOnTime.Value))
			{
				return AvailableFadeTimes[FadeOnTime.Value];
			}
			return Strings.FeatureText13;
		}

		/// <summary>
		/// Gets the selected fade off time.
		/// </summary>
		/// <returns>The selected fade off time. If the time cannot be determined, an unknown interval text will be returned.</returns>
		public string GetSelectedFadeOffTime()
		{
			if (AvailableFadeTimes.ContainsKey(FadeOffTime.Value))
			{
				return AvailableFadeTimes[FadeOffTime.Value];
			}
			return Strings.FeatureText13;
		}

		/// <summary>
		/// Determines whether the specified configuration is equal to the current configuration. This method should only be used when comparing FeatureViewModel objects of the same type.
		/// </summary>
		/// <param name="other">The other configuration.</param>
		/// <param name="compareEnable">If true, the two configurations' enable state will be compared.</param>
		/// <param name="compareConfiguration">If true, the two configurations are assumed to be of the same type and will be compared using the underlying parameters.</param>
		/// <returns>true if the specified configuration is equal to the current configuration; otherwise, false.</returns>
		public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
		{
			// A model of another type counts as equal, so only models of this type are compared by
			// parameter.
			var parameterViewModel = other as MinDimLevel1To10VViewModelData;
			return parameterViewModel != null ? base.EqualsWithParams(parameterViewModel, compareEnable, compareConfiguration) : true;
		}

		/// <summary>
		/// Copies the specified model.
		/// </summary>
		/// <param name="model">The model.</param>
		public override void Copy(FeatureViewModel model)
		{
			base.Copy(model);

			// The cast throws InvalidCastException when the model is of another type; base.Copy
			// has already run by then.
			var thisModel = (MinDimLevel1To10VViewModelData)model;
			OriginalMinDimLevel = thisModel.OriginalMinDimLevel;
			HasCurveSelection = thisModel.HasCurveSelection;
			HasDimToOff = thisModel.HasDimToOff;
			// New dictionaries are built so that later edits to the source lists do not change
			// this model; a null source list throws here.
			AvailableCurves = new Dictionary<byte, string>(thisModel.AvailableCurves);
			AvailableFadeTimes = new Dictionary<byte, string>(thisModel.AvailableFadeTimes);

			// The change is raised once, after all fields have been copied, so listeners see a
			// complete state.
			InvokeViewModelChanged(true);
		}

		/// <summary>
		/// Initializes the parameter dictionary.
		/// </summary>
		public sealed override void InitializeParameterDictionary()
		{
			// The ids and parameter types set here must match the casts in the properties and
			// constructors; a mismatch fails at the cast, not at this point.
			var parameters = new Dictionary<string, Parameter>();
			parameters.Add(ParameterIds.LightLevelId, new Parameter<int>(ParameterIds.LightLevelId, Strings.FeatureText07) { Unit = FeatureGenericStrings.ViewModel_Percentage });
			parameters.Add(ParameterIds.CurveSelectionId, new Parameter<byte>(ParameterIds.CurveSelectionId, Strings.FeatureText02));
			parameters.Add(ParameterIds.EnabledDimToOffId, new Parameter<bool>(ParameterIds.EnabledDimToOffId, Strings.FeatureText04));
			parameters.Add(ParameterIds.FadeOnTimeId, new Parameter<byte>(ParameterIds.FadeOnTimeId, Strings.FeatureText06));
			parameters.Add(ParameterIds.FadeOffTimeId, new Parameter<byte>(ParameterIds.FadeOffTimeId, Strings.FeatureText05));
			Parameters = parameters;
		}

		/// <summary>
		/// These ids map each parameter to the shared FeatureIdentifiers keys, and the same key is
		/// used for both storage and lookup.
		/// </summary>
		private static class ParameterIds
		{
			public static string LightLevelId
			{
				get { return FeatureSet.MinDimLevelOneToTenVolt.MinDimLevel; }
			}

			public static string CurveSelectionId
			{
				get { return FeatureSet.MinDimLevelOneToTenVolt.CurveSelection; }
			}

			public static string EnabledDimToOffId
			{
				get { return FeatureSet.MinDimLevelOneToTenVolt.EnabledDimToOff; }
			}

			public static string FadeOnTimeId
			{
				get { return FeatureSet.MinDimLevelOneToTenVolt.FadeOnTime; }
			}

			public static string FadeOffTimeId
			{
				get { return FeatureSet.MinDimLevelOneToTenVolt.FadeOffTime; }
			}
		}
	}
}
