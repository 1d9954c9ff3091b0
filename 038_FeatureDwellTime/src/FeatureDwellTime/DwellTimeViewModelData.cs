/*
 * Holds the dwell-time feature's settings as two boolean parameters, Active and Enabled, stored in
 * the base class's Parameters dictionary under FeatureSet.DwellTime keys. The public constructor
 * builds that dictionary and then applies defaults. Clone goes through the private copy
 * constructor, which builds a fresh dictionary and fills it from the source. Copy and
 * EqualsViewModelFromDevice accept only another DwellTimeViewModelData and throw ArgumentException
 * for any other model.
 */
using System;
using System.Collections.Generic;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureDwellTime
{
	public class DwellTimeViewModelData : FeatureViewModel
	{
		public DwellTimeViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
			: base(featureId, readableName, featureVersion, featureIdExtension)
		{
			// The dictionary must exist before defaults are set, because the Active and Enabled
			// properties look their parameters up in it.
			InitializeParameterDictionary();
			InitializeDefaults();
		}

		/// <summary> Copy CTOR </summary>
		private DwellTimeViewModelData(DwellTimeViewModelData model)
			: base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
		{
			// Calls base.Copy rather than the override, so no view-model-changed event is raised
			// while a clone is being built.
			InitializeParameterDictionary();
			base.Copy(model);
		}

		public Parameter<bool> Active => (Parameter<bool>) Parameters[FeatureSet.DwellTime.Active];
		public Parameter<bool> Enabled => (Parameter<bool>) Parameters[FeatureSet.DwellTime.Enabled];

		public override object Clone()
		{
			return new DwellTimeViewModelData(this);
		}

		public override void Copy(FeatureViewModel model)
		{
			var src = model as DwellTimeViewModelData ?? throw new ArgumentException("failed to cast model to DwellTimeViewModelData");

			base.Copy(model);

			// Raised only after the base copy has completed, so listeners see the new values.
			InvokeViewModelChanged();
		}

		public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
		{
			var src = other as DwellTimeViewModelData ?? throw new ArgumentException("failed to cast other to DwellTimeViewModelData");

			return EqualsWithParams(src, compareEnable, compareConfiguration);
		}

		public sealed override void InitializeParameterDictionary()
		{
			Parameters = new Dictionary<string, Parameter>
			{
				{FeatureSet.DwellTime.Active, new Parameter<bool>(FeatureSet.DwellTime.Active, Strings.ActiveLabel)},
				{FeatureSet.DwellTime.Enabled, new Parameter<bool>(FeatureSet.DwellTime.Enabled, Strings.EnabledLabel)},
			};
		}


		protected void InitializeDefaults()
		{
			// Both the parameter value and the HasEnabled flag start as true.
			Enabled.Value = HasEnabled = true;
			Active.Value = true;
		}
	}
}
