/*
 * Adds a one-byte retention time at address 13 of a bank whose number comes from a resource lookup
 * to the wireless mode settings. Each override deals with that field and then hands off to the
 * base, so reading, parsing, writing and showing it fit into the base flow.
 */
using CommLayer;
using CommLayerInterface;
using FeaturesHandler.Scripts.ActiLume;
using NetworkLayout;
using Utility;

internal class ActiLumeWirelessModeScript : ActiLumeWirelessModeFeature
{
    internal new const string ScriptId = nameof(ActiLumeWirelessModeScript);

	private const byte RETENTION_TIME = 13;

	#region Constructor

	/// <summary>
	/// The base table gets the retention time column appended last, so AddGeneralDataRow must pass
	/// RetentionTime as the final argument.
	/// </summary>
	public ActiLumeWirelessModeScript(ICommunicationManager commManager) : base(commManager)
	{
		var generalDataTable = FeatureData[FeatureSet.ActiLumeWirelessMode.GeneralValues];
		generalDataTable.Columns.Add(FeatureSet.ActiLumeWirelessMode.RetentionTime, typeof(int));
	}

	#endregion

	#region General

	internal override void ReadModeSettings(NetworkNode node)
	{
		// The retention time read is issued before the base reads and goes to the same response
		// handler.
		ReadMemoryBank((ushort)ResourceReader.GetInt(123), RETENTION_TIME, 1, HandleGeneralDataResponse, node);
		base.ReadModeSettings(node);
	}

	internal override void HandleGeneralDataResponse(CommunicationMessage message)
	{
		// Returning here keeps this address away from the base handler.
		if (message.Addr == RETENTION_TIME)
		{
			GeneralDataReadBuffer.RetentionTime = message.Data[0];
			return;
		}

		base.HandleGeneralDataResponse(message);
	}

	internal override void WriteGeneralDataBanks(ActiLumeWirelessModeGeneralData generalData, NetworkNode node)
	{
		var data = new byte[1];
		// Only the low byte of RetentionTime is written; the cast drops anything above 255.
		data[0] = (byte)generalData.RetentionTime;
		WriteMemoryBank((ushort)ResourceReader.GetInt(123), RETENTION_TIME, data, node);
		// The retention time byte is written before any of the base class's writes.
		base.WriteGeneralDataBanks(generalData, node);
	}

	internal override void AddGeneralDataRow(ActiLumeWirelessModeGeneralData actiLumeModeGeneralData)
	{
		var dataRowCollection = FeatureData[FeatureSet.ActiLumeWirelessMode.GeneralValues].Rows;

		// The arguments before RetentionTime follow the column order of the base table.
		dataRowCollection.Add(actiLumeModeGeneralData.HoldTimer, actiLumeModeGeneralData.ProlongTimer,
			actiLumeModeGeneralData.LightStatusOnPowerUp, actiLumeModeGeneralData.ProlongTimeBackgroundLevel, actiLumeModeGeneralData.CalibratedSetpoint,
			actiLumeModeGeneralData.RetentionTime);
	}

	#endregion
}
