/*
 * A view model for active cooling that keeps derived values in step with its parameters. Parameter
 * events are detached whenever the model itself rewrites values, so those writes do not call the
 * handlers again. Edits to the temperature schedule are turned into resistance values through the
 * beta and resistance parameters.
 */
using System;
using FeatureGenerics.ViewModel;

namespace FeatureActiveCooling
{
	public sealed class ActiveCoolingViewModel : ActiveCoolingViewModelData
	{
		public ActiveCoolingViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
			: base(featureId, readableName, featureVersion, featureIdExtension)
		{
			// The temperature values are computed before handlers are attached, so the first
			// calculation raises no change handling.
			this.CalculateTempvalues();
			this.SubscribeEvents();
		}

		public override void Copy(FeatureViewModel model)
		{
			// Detaching during base.Copy stops each copied parameter from running
			// ParameterChanged. A single InvokeViewModelChanged call follows instead.
			this.UnsubscribeEvents();
			base.Copy(model);
			this.SubscribeEvents();

			this.InvokeViewModelChanged(false);
		}

		public override void SubscribeEvents()
		{
			foreach (Parameter parameter in this.Parameters.Values)
				parameter.ParameterChanged += this.ParameterChanged;
			this.TempSchedule.ParameterChanged += this.TempSchedule_ParameterChanged;
		}

		public override void UnsubscribeEvents()
		{
			foreach (Parameter parameter in this.Parameters.Values)
				parameter.ParameterChanged -= this.ParameterChanged;
			this.TempSchedule.ParameterChanged -= this.TempSchedule_ParameterChanged;
		}

		protected override void ParameterChanged(object sender, ParameterChangedEventArgs eventArgs)
		{
			// Defaults and temperature values are rewritten with handlers detached so that these
			// writes do not re-enter this method. ValidateAndCorrect runs while the handlers are
			// attached.
			this.UnsubscribeEvents();
			this.InitMinMaxDefaults(true);
			this.SubscribeEvents();
			this.ValidateAndCorrect();

			this.UnsubscribeEvents();
			this.CalculateTempvalues();
			this.SubscribeEvents();

			this.Validate();
			Parameter @param = (Parameter)sender;
			this.InvokePropertyChanged(@param.Name);
			this.InvokePropertyChanged(ActiveCoolingParameters.TempValues);
		}

		private void TempSchedule_ParameterChanged(object sender, EventArgs eventArgs)
		{
			// The schedule is worked on as a copy. Both fan temperatures are converted to
			// resistances with the current beta and resistance parameters, and the result is
			// copied back into the Schedule parameter in one step.
			int resistance = ((Parameter<int>)this.Parameters[ActiveCoolingParameters.Resistancevalue]).Value;
			int beta = ((Parameter<int>)this.Parameters[ActiveCoolingParameters.Betavalue]).Value;
			ActiveCoolingSchedule tempSchedule = new ActiveCoolingSchedule((ActiveCoolingSchedule)this.Parameters[ActiveCoolingParameters.Schedule]);
			tempSchedule.RFanStartTemperature.Value = Utility.Calculation.TemperatureToResistance((double)this.TempSchedule.FanStart, beta, resistance, 0);
			tempSchedule.RFanMaxTemperature.Value = Utility.Calculation.TemperatureToResistance((double)this.TempSchedule.FanMax, beta, resistance, 0);
			this.Parameters[ActiveCoolingParameters.Schedule].Copy((Parameter)tempSchedule);
			this.InvokePropertyChanged(ActiveCoolingParameters.Schedule);
		}
	}
		
}
