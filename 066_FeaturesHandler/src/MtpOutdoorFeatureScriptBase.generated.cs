/*
 * Abstract base for an outdoor feature that keeps three data tables: an enabled flag, a selected
 * resistance, and three values (high-temperature percentage, dim start, dim stop). Each public
 * Read/Write method first empties its table, then for writes checks the inputs against the
 * DynamicMtpApp limits, and finally queues the matching abstract Core method through QueueAction.
 * Reads are tagged ReadWriteStatus.Read and writes ReadWriteStatus.Unlock. Subclasses do the
 * device I/O and the decoding of responses, and the Store*Row helpers append the decoded values to
 * the tables.
 */
using System;
using System.Data;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.Scripts;
using FeaturesHandler.Activity;
using FeaturesHandler.Export.Feature;
using FeaturesHandler.Scripts;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeDefaults;
using Utility;
using Utility.Types;
using NetworkLayout;

    internal abstract class MtpOutdoorFeature : FeatureScript
    {
        internal MtpOutdoorFeature(CommLayer.ICommunicationManager commManager) : base(commManager, null)
        {
            // Each table is named after the same key it is registered under in FeatureData, and
            // its columns carry the values one row at a time.
            var dataTableEnabled = new DataTable(FeatureSet.MtpOutdoor.Enabled);
            dataTableEnabled.Columns.Add(FeatureSet.MtpOutdoor.Enabled, typeof(bool));
            
            var dataTableValues = new DataTable(FeatureSet.MtpOutdoor.Values);
            // Column order here must match the positional order of StoreValuesRow's arguments,
            // because Rows.Add fills columns by position.
            dataTableValues.Columns.Add(DynamicMtpApp.HighTempPercReg, typeof(int));
            dataTableValues.Columns.Add(DynamicMtpApp.DimStartReg, typeof(int));
            dataTableValues.Columns.Add(DynamicMtpApp.DimStopReg, typeof(int));
            
            var dataTableResistance = new DataTable(FeatureSet.MtpOutdoor.SelectedResistance);
            dataTableResistance.Columns.Add(FeatureSet.MtpOutdoor.SelectedResistance, typeof(int));
            
            FeatureData.Add(FeatureSet.MtpOutdoor.Enabled, dataTableEnabled);
            FeatureData.Add(FeatureSet.MtpOutdoor.SelectedResistance, dataTableResistance);
            FeatureData.Add(FeatureSet.MtpOutdoor.Values, dataTableValues);
        }

        internal void ReadValues(NetworkNode node)
		{
            FeatureData[FeatureSet.MtpOutdoor.Values].Clear();
            QueueAction(() => ReadValuesCore(node), FeatureSet.MtpOutdoor.Values, ReadWriteStatus.Read, node);
		}

        internal void ReadEnabled(NetworkNode node)
        {
	        FeatureData[FeatureSet.MtpOutdoor.Enabled].Clear();
	        QueueAction(() => ReadEnabledCore(node), FeatureSet.MtpOutdoor.Enabled, ReadWriteStatus.Read, node);
        }
        
        internal void WriteEnabled(bool enabled, NetworkNode node)
        {
			FeatureData[FeatureSet.MtpOutdoor.Enabled].Clear();
			QueueAction(() => WriteEnabledCore(enabled, node), FeatureSet.MtpOutdoor.Enabled, ReadWriteStatus.Unlock, node);
        }

        internal void ReadSelectedResistance(bool hasMtpExtend, NetworkNode node)
        {
	        FeatureData[FeatureSet.MtpOutdoor.SelectedResistance].Clear();
	        QueueAction(() => ReadSelectedResistanceCore(hasMtpExtend, node), FeatureSet.MtpOutdoor.SelectedResistance, ReadWriteStatus.Read,
		        node);
        }
        
        internal void WriteSelectedResistance(int selectedResistance, bool hasMtpExtend, NetworkNode node)
        {
	        FeatureData[FeatureSet.MtpOutdoor.SelectedResistance].Clear();
	        // The table is cleared before validation, so a rejected value still leaves the table
	        // empty. Both bounds are allowed: a value equal to MinResistance or MaxResistance
	        // passes.
	        if (selectedResistance < DynamicMtpApp.MinResistance)
	        {
		        // The message names the register and the bound that was crossed, the minimum here
		        // and the maximum below.
		        throw new ArgumentException(
			        string.Format(Strings.ScriptMessage6, DynamicMtpApp.ResistanceReg,
				        DynamicMtpApp.MinResistance));
	        }
	        if (selectedResistance > DynamicMtpApp.MaxResistance)
	        {
		        throw new ArgumentException(
			        string.Format(Strings.ScriptMessage6, DynamicMtpApp.ResistanceReg,
				        DynamicMtpApp.MaxResistance));
	        }
	        
	        QueueAction(() => WriteSelectedResistanceCore(selectedResistance, hasMtpExtend, node), 
		        FeatureSet.MtpOutdoor.SelectedResistance, ReadWriteStatus.Unlock, node);
        }
        
        internal void WriteValues(int highTempPerc, int dimStart, int dimStop, NetworkNode node)
		{
			FeatureData[FeatureSet.MtpOutdoor.Values].Clear();
			// Every value is checked against its upper bound first and then its lower bound, and
			// the first failure throws before anything is queued; limits themselves are valid.
			if (highTempPerc > DynamicMtpApp.MaxHighTempPerc)
				throw new ArgumentException(
					string.Format(Strings.ScriptMessage6, DynamicMtpApp.HighTempPercReg,
						DynamicMtpApp.MaxHighTempPerc));
			if (highTempPerc < DynamicMtpApp.MinHighTempPerc)
				throw new ArgumentException(
					string.Format(Strings.ScriptMessage6, DynamicMtpApp.HighTempPercReg,
						DynamicMtpApp.MinHighTempPerc));
			if (dimStart > DynamicMtpApp.MaxDimStart)
				throw new ArgumentException(
					string.Format(Strings.ScriptMessage6, DynamicMtpApp.DimStartReg,
						DynamicMtpApp.MaxDimStart));
			if (dimStart < DynamicMtpApp.MinDimStart)
				throw new ArgumentException(
					string.Format(Strings.ScriptMessage6, DynamicMtpApp.DimStartReg,
						DynamicMtpApp.MinDimStart));
			if (dimStop > DynamicMtpApp.MaxDimStop)
				throw new ArgumentException(
					string.Format(Strings.ScriptMessage6, DynamicMtpApp.DimStopReg,
						DynamicMtpApp.MaxDimStop));
			if (dimStop < DynamicMtpApp.MinDimStop)
				throw new ArgumentException(
					string.Format(Strings.ScriptMessage6, DynamicMtpApp.DimStopReg,
						DynamicMtpApp.MinDimStop));

			// Scaling happens after validation, so the limits apply to the caller's unscaled
			// value. If the step were 0.25, an input of 50 would become 50 × 4 = 200. Math.Round
			// rounds halves to the nearest even number by default.
			highTempPerc = (int)Math.Round(highTempPerc * (1 / (double)GeneralLANRALIN.OWP_PWM_fraction_step));
			
			// The lambda captures the scaled highTempPerc, while dimStart and dimStop are passed
			// unchanged.
			QueueAction(() => WriteValuesCore(highTempPerc, dimStart, dimStop, node), FeatureSet.MtpOutdoor.Values,
				ReadWriteStatus.Unlock, node);
        }
        
        /// <summary>
        /// Subclasses implement the device reads and writes that are queued above.
        /// </summary>
        protected abstract void WriteValuesCore(int highTempPerc, int dimStart, int dimStop, NetworkNode node);
        protected abstract void ReadValuesCore(NetworkNode node);
        protected abstract void ReadEnabledCore(NetworkNode node);
        protected abstract void WriteEnabledCore(bool enabled, NetworkNode node);
        protected abstract void ReadSelectedResistanceCore(bool hasMtpExtend, NetworkNode node);
        protected abstract void WriteSelectedResistanceCore(int selectedResistance, bool hasMtpExtend, NetworkNode node);
        
        /// <summary>
        /// These handlers decode a device response; they can record the result with the Store*Row
        /// helpers below.
        /// </summary>
        protected abstract void HandleSelectedResistanceMessage(CommunicationMessage message);
        protected abstract void HandleEnabledMessage(CommunicationMessage message);
        protected abstract void HandleValuesMessage(CommunicationMessage message);
        
        protected void StoreValuesRow(int highTempPerc, int dimStart, int dimStop)
        {
	        // Appends the three values as one row, in the column order set up in the constructor.
	        FeatureData[FeatureSet.MtpOutdoor.Values].Rows.Add(highTempPerc, dimStart, dimStop);
        }

        protected void StoreEnabledRow(bool enabled)
        {
	        FeatureData[FeatureSet.MtpOutdoor.Enabled].Rows.Add(enabled);
        }

        protected void StoreSelectedResistanceRow(int selectedResistance)
        {
	        FeatureData[FeatureSet.MtpOutdoor.SelectedResistance].Rows.Add(selectedResistance);
        }

    }
