using System.Collections.Generic;
using FeatureGenerics.ViewModel;

namespace FeatureComBox
{
	/// <summary>
	/// The ComBox identification page as the views bind it: the parameter data with its events hooked
	/// up.
	/// </summary>
	public sealed class ComBoxReadOnlyViewModel : ComBoxReadOnlyViewModelData
	{
		public ComBoxReadOnlyViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
			: base(featureId, readableName, featureVersion, featureIdExtension)
		{
			SubscribeEvents();
		}

		public override void Copy(FeatureViewModel model)
		{
			UnsubscribeEvents();
			base.Copy(model);
			SubscribeEvents();
		}
	}

	/// <summary>
	/// The five identification values read from a ComBox, as string parameters keyed by property
	/// name; they start empty until a device read fills them.
	/// </summary>
	public class ComBoxReadOnlyViewModelData : FeatureViewModel
	{
		public ComBoxReadOnlyViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
			: base(featureId, readableName, featureVersion, featureIdExtension)
		{
			InitializeParameterDictionary();
			foreach (var parameter in Parameters.Values)
				parameter.Value = string.Empty;
			HasEnabled = false;
		}

		private ComBoxReadOnlyViewModelData(ComBoxReadOnlyViewModelData model)
			: base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
		{
			InitializeParameterDictionary();
			base.Copy(model);
		}

		public Parameter<string> CommercialDesignation10Nc => (Parameter<string>)Parameters[nameof(CommercialDesignation10Nc)];

		public Parameter<string> CommercialDesignationLlc => (Parameter<string>)Parameters[nameof(CommercialDesignationLlc)];

		public Parameter<string> CtcId => (Parameter<string>)Parameters[nameof(CtcId)];

		public Parameter<string> ModemHwSwVersion => (Parameter<string>)Parameters[nameof(ModemHwSwVersion)];

		public Parameter<string> SwVersion => (Parameter<string>)Parameters[nameof(SwVersion)];

		public override object Clone()
		{
			return new ComBoxReadOnlyViewModelData(this);
		}

		public override void Copy(FeatureViewModel model)
		{
			base.Copy(model);
			InvokeViewModelChanged(false);
		}

		public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
		{
			if (!(other is ComBoxReadOnlyViewModelData))
				return false;

			return EqualsWithParams(other, compareEnable, compareConfiguration);
		}

		public sealed override void InitializeParameterDictionary()
		{
			Parameters = new Dictionary<string, Parameter>
			{
				{ nameof(CommercialDesignation10Nc), new Parameter<string>(nameof(CommercialDesignation10Nc)) },
				{ nameof(CommercialDesignationLlc), new Parameter<string>(nameof(CommercialDesignationLlc)) },
				{ nameof(CtcId), new Parameter<string>(nameof(CtcId)) },
				{ nameof(ModemHwSwVersion), new Parameter<string>(nameof(ModemHwSwVersion)) },
				{ nameof(SwVersion), new Parameter<string>(nameof(SwVersion)) }
			};
		}
	}
}
