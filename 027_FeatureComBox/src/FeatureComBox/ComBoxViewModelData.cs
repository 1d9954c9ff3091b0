/*
 * Holds the ComBox feature's ten integer settings in the keyed Parameters dictionary inherited
 * from FeatureViewModel. Each typed property reads one entry by key and casts it to
 * Parameter<int>, so the dictionary must be built before any property is used. The main
 * constructor builds the dictionary and then sets ranges and defaults. The copy constructor builds
 * a fresh dictionary and fills it through base.Copy, and Clone and the equality check are built on
 * these two paths.
 */
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureComBox
{
	/// <summary>
	/// Represents the data contained in a "feature" for a ComBox.
	/// </summary>
	public class ComBoxViewModelData : FeatureViewModel
	{
		/// <summary>
		/// The order matters here: SetMinMaxValues reads the properties, which look up the
		/// dictionary, so InitializeParameterDictionary must run first or every lookup would fail.
		/// </summary>
		public ComBoxViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) :
			base(featureId, readableName, featureVersion, featureIdExtension)
		{
			InitializeParameterDictionary();
			SetMinMaxValues();
			HasEnabled = false;
		}

		/// <summary>
		/// Does not call SetMinMaxValues or set HasEnabled, so what those hold after construction
		/// depends on what base.Copy takes from the given model.
		/// </summary>
		public ComBoxViewModelData(ComBoxViewModelData model)
			: base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
		{
			InitializeParameterDictionary();
			// This calls base.Copy directly rather than the override below, so building a copy
			// does not raise InvokeViewModelChanged.
			base.Copy(model);
		}

		#region Properties

		public Parameter<int> IntelligentLuminaire
		{
			// The dictionary indexer throws KeyNotFoundException if the key is absent, and the
			// cast throws InvalidCastException if the entry is not a Parameter<int>; the other
			// nine properties behave the same way.
			get { return (Parameter<int>)Parameters[ParameterKeys.IntelligentLuminaireKey]; }
		}

		public Parameter<int> Switching
		{
			get { return (Parameter<int>)Parameters[ParameterKeys.SwitchingKey]; }
		}

		public Parameter<int> PhotocellOnLevel
		{
			get { return (Parameter<int>)Parameters[ParameterKeys.PhotocellOnLevelKey]; }
		}

		public Parameter<int> PhotocellOffLevel
		{
			get { return (Parameter<int>)Parameters[ParameterKeys.PhotocellOffLevelKey]; }
		}

		public Parameter<int> LampLifeTime
		{
			get { return (Parameter<int>)Parameters[ParameterKeys.LampLifeTimeKey]; }
		}

		public Parameter<int> DimmingInterface
		{
			get { return (Parameter<int>)Parameters[ParameterKeys.DimmingInterfaceKey]; }
		}

		public Parameter<int> NumberOfDrivers
		{
			get { return (Parameter<int>)Parameters[ParameterKeys.NumberOfDriversKey]; }
		}

		public Parameter<int> NumberOfLamps
		{
			get { return (Parameter<int>)Parameters[ParameterKeys.NumberOfLampsKey]; }
		}

		public Parameter<int> LampTechnology
		{
			get { return (Parameter<int>)Parameters[ParameterKeys.LampTechnologyKey]; }
		}

		public Parameter<int> LuxLumGain
		{
			get { return (Parameter<int>)Parameters[ParameterKeys.LuxLumGainKey]; }
		}

		#endregion Properties

		public override object Clone()
		{
			// The clone gets its own dictionary and its own new Parameter objects from
			// InitializeParameterDictionary, so later edits to the clone's parameters do not touch
			// this instance's parameters.
			return new ComBoxViewModelData(this);
		}

		public override void Copy(FeatureViewModel model)
		{
			base.Copy(model);
			// Change notification is raised only after base.Copy has finished, so listeners see
			// the copied values.
			InvokeViewModelChanged(false);
		}

		/// <summary>
		/// Compares this view model to the given view model.
		/// If data other than configuration (i.e. 'State' or 'HasEnabled') needs to be compared,
		/// this is done by overriding this function in the derived class where extra code is added.
		/// </summary>
		/// <param name="other">The view model to compare to</param>
		/// <param name="compareEnable">If the enable is to be compared</param>
		/// <param name="compareConfiguration">If the configuration is to be compared</param>
		public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
		{
			// A null argument, or any view model that is not a ComBoxViewModelData, returns false
			// before any parameter is compared.
			ComBoxViewModelData data = other as ComBoxViewModelData;
			if (data == null)
				return false;

			return EqualsWithParams(other, compareEnable, compareConfiguration);
		}

		/// <summary>
		/// Sealed so that derived classes cannot change what the constructors, which call it,
		/// build. Each call replaces Parameters with a new dictionary and drops any earlier entries
		/// and values. Photocell levels carry a lux unit and lamp lifetime an hours unit.
		/// </summary>
		public sealed override void InitializeParameterDictionary()
		{
			Parameters = new System.Collections.Generic.Dictionary<string, Parameter>
			{
				{ ParameterKeys.IntelligentLuminaireKey, new Parameter<int>(ParameterKeys.IntelligentLuminaireKey, Strings.IntelligentLuminaireLabel) },
				{ ParameterKeys.SwitchingKey, new Parameter<int>(ParameterKeys.SwitchingKey, Strings.SwitchingLabel) },
				{ ParameterKeys.PhotocellOnLevelKey, new Parameter<int>(ParameterKeys.PhotocellOnLevelKey, Strings.PhotocellOnLevelLabel) { Unit = FeatureGenericStrings.ViewModel_Lux } },
				{ ParameterKeys.PhotocellOffLevelKey, new Parameter<int>(ParameterKeys.PhotocellOffLevelKey, Strings.PhotocellOffLevelLabel) { Unit = FeatureGenericStrings.ViewModel_Lux } },
				{ ParameterKeys.LampLifeTimeKey, new Parameter<int>(ParameterKeys.LampLifeTimeKey, Strings.LampLifeTimeLabel) { Unit = FeatureGenericStrings.ViewModel_Hours } },
				{ ParameterKeys.DimmingInterfaceKey, new Parameter<int>(ParameterKeys.DimmingInterfaceKey, Strings.DimmingInterfaceLabel) },
				{ ParameterKeys.NumberOfDriversKey, new Parameter<int>(ParameterKeys.NumberOfDriversKey, Strings.NumberOfDriversLabel) },
				{ ParameterKeys.NumberOfLampsKey, new Parameter<int>(ParameterKeys.NumberOfLampsKey, Strings.NumberOfLampsLabel) },
				{ ParameterKeys.LampTechnologyKey, new Parameter<int>(ParameterKeys.LampTechnologyKey, Strings.LampTechnologyLabel) },
				{ ParameterKeys.LuxLumGainKey, new Parameter<int>(ParameterKeys.LuxLumGainKey, Strings.LuxLumGainLabel) }
			};
		}

		/// <summary>
		/// Every default is set at its range's minimum. For example, NumberOfDrivers and
		/// NumberOfLamps get the range 1 to 29 with default 1, while Switching gets 0 to 3 with
		/// default 0.
		/// </summary>
		private void SetMinMaxValues()
		{
			IntelligentLuminaire.Max = 1;
			IntelligentLuminaire.Min = 0;
			IntelligentLuminaire.Value = 0;
			Switching.Max = 3;
			Switching.Min = 0;
			Switching.Value = 0;
			PhotocellOnLevel.Max = 29;
			PhotocellOnLevel.Min = 0;
			PhotocellOnLevel.Value = 0;
			PhotocellOffLevel.Max = 29;
			PhotocellOffLevel.Min = 0;
			PhotocellOffLevel.Value = 0;
			LampLifeTime.Max = 32;
			LampLifeTime.Min = 0;
			LampLifeTime.Value = 0;
			DimmingInterface.Max = 3;
			DimmingInterface.Min = 0;
			DimmingInterface.Value = 0;
			NumberOfDrivers.Max = 29;
			NumberOfDrivers.Min = 1;
			NumberOfDrivers.Value = 1;
			NumberOfLamps.Max = 29;
			NumberOfLamps.Min = 1;
			NumberOfLamps.Value = 1;
			LampTechnology.Max = 29;
			LampTechnology.Min = 0;
			LampTechnology.Value = 0;
			LuxLumGain.Max = 33;
			LuxLumGain.Min = 0;
			LuxLumGain.Value = 0;
		}

		/// <summary>
		/// Each key string is used both as the dictionary key and as the Parameter's own key, so
		/// renaming one here changes both together.
		/// </summary>
		private static class ParameterKeys
		{
			public static string IntelligentLuminaireKey { get { return "IntelligentLuminaire"; } }
			public static string SwitchingKey { get { return "Switching"; } }
			public static string PhotocellOnLevelKey { get { return "PhotocellOnLevel"; } }
			public static string PhotocellOffLevelKey { get { return "PhotocellOffLevel"; } }
			public static string LampLifeTimeKey { get { return "LampLifeTime"; } }
			public static string DimmingInterfaceKey { get { return "DimmingInterface"; } }
			public static string NumberOfDriversKey { get { return "NumberOfDrivers"; } }
			public static string NumberOfLampsKey { get { return "NumberOfLamps"; } }
			public static string LampTechnologyKey { get { return "LampTechnology"; } }
			public static string LuxLumGainKey { get { return "LuxLumGain"; } }
		}
	}
}
