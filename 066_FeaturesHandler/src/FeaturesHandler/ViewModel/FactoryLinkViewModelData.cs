/*
 * Holds factory link state as two string parameters, selected luminaire and its version, plus a
 * list of (luminaire, version) pairs and a data-failure flag. Cloning goes through a private
 * constructor that rebuilds the parameter dictionary and then copies values from the source. The
 * selected index is found by matching both parameter values against the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;

namespace FeaturesHandler.ViewModel
{
	public class FactoryLinkViewModelData : FeatureViewModel
	{
		public FactoryLinkViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
			: base(featureId, readableName, featureVersion, featureIdExtension)
		{
			HasEnabled = false;
			// Must run before the next two lines, because Luminaire and LuminaireVersion read
			// their objects from Parameters.
			InitializeParameterDictionary();
			Luminaire.Value = string.Empty;
			LuminaireVersion.Value = string.Empty;
			ValidateModelDelegate = LuminaireStatusUpdater.UpdateLuminaireStatus;
			CorrectModelDelegate = LuminaireStatusUpdater.RefreshLuminaireStatus;
			Luminaires = new List<Tuple<string, string>>();
		}

		private FactoryLinkViewModelData(FactoryLinkViewModelData model)
			: base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
		{
			// Assigns the same list reference, so the clone and the source share one Luminaires
			// list.
			Luminaires = model.Luminaires;
			ValidateModelDelegate = LuminaireStatusUpdater.UpdateLuminaireStatus;
			CorrectModelDelegate = LuminaireStatusUpdater.RefreshLuminaireStatus;
			InitializeParameterDictionary();
			base.Copy(model);
		}

		public Parameter<string> Luminaire
		{
			get { return (Parameter<string>)Parameters[ParameterKeys.LuminaireKey]; }
		}

		public Parameter<string> LuminaireVersion
		{
			get { return (Parameter<string>)Parameters[ParameterKeys.LuminaireVersionKey]; }
		}

		public List<Tuple<string, string>> Luminaires { get; set; }

		public bool DataFailure { get; set; }

		public override object Clone()
		{
			return new FactoryLinkViewModelData(this);
		}

		public Tuple<string, string> GetLuminaireVersionByIndex(int index)
		{
			// Throws ArgumentOutOfRangeException for an index outside 0 to Count minus 1.
			return Luminaires.ElementAt(index);
		}

		public int GetSelectedLuminaireIndex()
		{
			// With list [(A,1),(B,2)] and selection B/2 this returns 1; selection B/3, or an empty
			// list, returns 0, which is the same as the first entry.
			Tuple<string, string> selected = Luminaires.FirstOrDefault(IsSelectedLuminaire);
			if (selected == null)
			{
				return 0;
			}
			return Luminaires.IndexOf(selected);
		}

		public override void Copy(FeatureViewModel model)
		{
			base.Copy(model);
			InvokeViewModelChanged(false);
		}

		public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
		{
			if (!(other is FactoryLinkViewModelData))
			{
				return false;
			}
			return EqualsWithParams(other, compareEnable, compareConfiguration);
		}

		/// <summary>
		/// Sealed, so the calls from both constructors cannot reach a subclass override.
		/// </summary>
		public sealed override void InitializeParameterDictionary()
		{
			Parameters = new Dictionary<string, Parameter>()
			{
				{ ParameterKeys.LuminaireKey, new Parameter<string>(ParameterKeys.LuminaireKey, StringsViewModel.ced) },
				{ ParameterKeys.LuminaireVersionKey, new Parameter<string>(ParameterKeys.LuminaireVersionKey, StringsViewModel.cee) },
			};
		}

		private bool IsSelectedLuminaire(Tuple<string, string> luminaire)
		{
			// Both name and version must match, using ordinal, case-sensitive string equality.
			return luminaire.Item1 == Luminaire.Value && luminaire.Item2 == LuminaireVersion.Value;
		}

		internal static class ParameterKeys
		{
			public static string LuminaireKey
			{
				get { return StringResolver.GetString(15566); }
			}

			public static string LuminaireVersionKey
			{
				get { return StringResolver.GetString(15672); }
			}
		}
	}
}
