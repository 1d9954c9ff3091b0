using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommLayerInterface;
using FeatureCodedLightPwm;
using NetworkLayout;
using FeatureSet = Utility.FeatureSet;

/// <summary>
/// This class is responsible for providing data to the coded light pwm feature and queueing its node operations
/// </summary>
internal abstract class CodedLightPwmScript : FeatureGenerics.Scripts.FeatureScript
{
    /// <summary>
    /// These are the dimming levels that have an offset table, from 10 to 100 in steps of 10.
    /// </summary>
    private const int PERCENT10 = 10;
    private const int PERCENT20 = 20;
    private const int PERCENT30 = 30;
    private const int PERCENT40 = 40;
    private const int PERCENT50 = 50;
    private const int PERCENT60 = 60;
    private const int PERCENT70 = 70;
    private const int PERCENT80 = 80;
    private const int PERCENT90 = 90;
    private const int PERCENT100 = 100;

    #region Constructor
    /// <summary>
    /// Constructor for the coded light pwm script
    /// </summary>
    /// <param name="commManager">An instance of <see cref="CommLayer.ICommunicationManager"/></param>
    protected CodedLightPwmScript(CommLayer.ICommunicationManager commManager)
        : base(commManager, null)
    {
        //  Define data to be stored
        #region DataTables
        //  Duty cycle values
        var dutycycleTable = new DataTable(FeatureSet.CodedLightPwm.PwmDutyCycleValues);
        // These columns are typed, so a value outside the byte or ushort range makes Rows.Add
        // throw rather than truncate.
        dutycycleTable.Columns.Add(DataLabels.dutyCycle, typeof(byte));
        dutycycleTable.Columns.Add(DataLabels.status, typeof(ushort));
        FeatureData.Add(FeatureSet.CodedLightPwm.PwmDutyCycleValues, dutycycleTable);

        //  For 10 %
        var pwmOffsets10Percent = new DataTable(FeatureSet.CodedLightPwm.PwmOffsets10Percent);
        ConfigureOffsetTable(pwmOffsets10Percent);
        FeatureData.Add(FeatureSet.CodedLightPwm.PwmOffsets10Percent, pwmOffsets10Percent);

        //  For 20%
        var pwmOffsets20Percent = new DataTable(FeatureSet.CodedLightPwm.PwmOffsets20Percent);
        ConfigureOffsetTable(pwmOffsets20Percent);
        FeatureData.Add(FeatureSet.CodedLightPwm.PwmOffsets20Percent, pwmOffsets20Percent);

        //  For 30%
        var pwmOffsets30Percent = new DataTable(FeatureSet.CodedLightPwm.PwmOffsets30Percent);
        ConfigureOffsetTable(pwmOffsets30Percent);
        FeatureData.Add(FeatureSet.CodedLightPwm.PwmOffsets30Percent, pwmOffsets30Percent);

        //  For 40%
        var pwmOffsets40Percent = new DataTable(FeatureSet.CodedLightPwm.PwmOffsets40Percent);
        ConfigureOffsetTable(pwmOffsets40Percent);
        FeatureData.Add(FeatureSet.CodedLightPwm.PwmOffsets40Percent, pwmOffsets40Percent);

        //  For 50%
        var pwmOffsets50Percent = new DataTable(FeatureSet.CodedLightPwm.PwmOffsets50Percent);
        ConfigureOffsetTable(pwmOffsets50Percent);
        FeatureData.Add(FeatureSet.CodedLightPwm.PwmOffsets50Percent, pwmOffsets50Percent);

        //  For 60%
        var pwmOffsets60Percent = new DataTable(FeatureSet.CodedLightPwm.PwmOffsets60Percent);
        ConfigureOffsetTable(pwmOffsets60Percent);
        FeatureData.Add(FeatureSet.CodedLightPwm.PwmOffsets60Percent, pwmOffsets60Percent);

        //  For 70%
        var pwmOffsets70Percent = new DataTable(FeatureSet.CodedLightPwm.PwmOffsets70Percent);
        ConfigureOffsetTable(pwmOffsets70Percent);
        FeatureData.Add(FeatureSet.CodedLightPwm.PwmOffsets70Percent, pwmOffsets70Percent);

        // For 80 %
        var pwmOffsets80Percent = new DataTable(FeatureSet.CodedLightPwm.PwmOffsets80Percent);
        ConfigureOffsetTable(pwmOffsets80Percent);
        FeatureData.Add(FeatureSet.CodedLightPwm.PwmOffsets80Percent, pwmOffsets80Percent);

        //  For 90%
        var pwmOffsets90Percent = new DataTable(FeatureSet.CodedLightPwm.PwmOffsets90Percent);
        ConfigureOffsetTable(pwmOffsets90Percent);
        FeatureData.Add(FeatureSet.CodedLightPwm.PwmOffsets90Percent, pwmOffsets90Percent);

        //  For 100%
        var pwmOffsets100Percent = new DataTable(FeatureSet.CodedLightPwm.PwmOffsets100Percent);
        ConfigureOffsetTable(pwmOffsets100Percent);
        FeatureData.Add(FeatureSet.CodedLightPwm.PwmOffsets100Percent, pwmOffsets100Percent);

        //refernce voltage
        var referenceVoltage = new DataTable(FeatureSet.CodedLightPwm.ReferenceVoltage);
        // The single column has the same name as its table, and callers look it up by that name.
        referenceVoltage.Columns.Add(FeatureSet.CodedLightPwm.ReferenceVoltage, typeof(ushort));
        FeatureData.Add(FeatureSet.CodedLightPwm.ReferenceVoltage, referenceVoltage);

        //calibrated led current
        var calibratedLedCurrent = new DataTable(FeatureSet.CodedLightPwm.CalibratedLedCurrent);
        calibratedLedCurrent.Columns.Add(FeatureSet.CodedLightPwm.CalibratedLedCurrent, typeof(ushort));
        FeatureData.Add(FeatureSet.CodedLightPwm.CalibratedLedCurrent, calibratedLedCurrent);

        //configuration crc
        var configCrc = new DataTable(FeatureSet.CodedLightPwm.ConfigurationCrc);
        // CRC values are stored as one byte each.
        configCrc.Columns.Add(FeatureSet.CodedLightPwm.ConfigurationCrc, typeof(byte));
        FeatureData.Add(FeatureSet.CodedLightPwm.ConfigurationCrc, configCrc);

        //crc 10 to 50 offsets
        var crc10To50 = new DataTable(FeatureSet.CodedLightPwm.Offset10To50Crc);
        crc10To50.Columns.Add(FeatureSet.CodedLightPwm.Offset10To50Crc, typeof(byte));
        FeatureData.Add(FeatureSet.CodedLightPwm.Offset10To50Crc, crc10To50);

        //crc 60 to 100 offsets
        var crc60To100 = new DataTable(FeatureSet.CodedLightPwm.Offset60To100Crc);
        crc60To100.Columns.Add(FeatureSet.CodedLightPwm.Offset60To100Crc, typeof(byte));
        FeatureData.Add(FeatureSet.CodedLightPwm.Offset60To100Crc, crc60To100);
        #endregion
    }
    #endregion Constructor

    #region Abstract node operations
    protected abstract void WriteDutyCycles(List<PwmLevel> dutyCycles, NetworkNode node);
    protected abstract void ReadDutyCycles(NetworkNode node);
    protected abstract void WriteOffsets(List<CodedLightBuffers> offsets, NetworkNode node);
    protected abstract void ApplyOffsetPercent(NetworkNode node, int percent);
    protected abstract void ApplyOffsetRamp(NetworkNode node, int percent);
    protected abstract void WriteCalibratedLedCurrent(ushort data, NetworkNode node);
    protected abstract void ReadCalibratedLedCurrent(NetworkNode node);
    protected abstract void WriteReferenceVoltage(ushort data, NetworkNode node);
    protected abstract void ReadReferenceVoltage(NetworkNode node);
    protected abstract void ReadConfigurationCrc(NetworkNode node);
    protected abstract void PrepareTables();
    protected abstract void WriteConfigurationCrc(NetworkNode node);
    protected abstract void ReadOffset10To50Crc(NetworkNode node);
    protected abstract void LoadDefaultOffsets();
    protected abstract void WriteOffset10To50Crc(NetworkNode node);
    protected abstract void ReadOffset60To100Crc(NetworkNode node);
    protected abstract void ApplyCalibration();
    protected abstract void WriteOffset60To100Crc(NetworkNode node);
    #endregion Abstract node operations

    #region Methods
    /// <summary>
    /// Write DutyCycles to the node
    /// </summary>
    /// <param name="dutyCycles">List of DutyCycle to be written</param>
    /// <param name="node"></param>
    internal void QueueDutyCycleWrite(List<PwmLevel> dutyCycles, NetworkNode node)
    {
        // The lambda captures the list itself, not a copy, so changes made to it after queueing
        // are what the write sends.
        Action action = () => WriteDutyCycles(dutyCycles, node);
        // Every entry is checked before anything is queued, so one Percent above the duty cycle
        // limit rejects the whole list and nothing is written. An empty list passes and queues a
        // write with no values.
        if (dutyCycles.Any(dutyCycle => dutyCycle.Percent > DataCritical.dutyCycleReadLimit))
            throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, DataLabels.dutyCycle, DataCritical.dutyCycleReadLimit));
        // Writes are queued with ReadLed status, and reads use ReadSingle.
        QueueAction(action, FeatureSet.CodedLightPwm.PwmDutyCycleValues, ReadWriteStatus.ReadLed, node);
    }

    /// <summary>
    /// Read duty cycles for all channels for an identified node
    /// </summary>
    /// <param name="node"></param>
    internal void QueueDutyCycleRead(NetworkNode node)
    {
        Action action = () => ReadDutyCycles(node);
        // The table is cleared now, while the read runs later from the queue, so the table stays
        // empty until the read's results are appended.
        FeatureData[FeatureSet.CodedLightPwm.PwmDutyCycleValues].Clear();
        QueueAction(action, FeatureSet.CodedLightPwm.PwmDutyCycleValues, ReadWriteStatus.ReadSingle, node);
    }

    /// <summary>
    /// Method to write the offset values per channel
    /// </summary>
    /// <param name="offsetvalues">List of offset values to be written</param>
    /// <param name="node"></param>
    internal void QueueOffsetWrite(List<CodedLightBuffers> offsetvalues, NetworkNode node)
    {
        Action action = () => WriteOffsets(offsetvalues, node);
        // Percent must be a multiple of 10 and not above 100. For example, 60 passes, while 55 and
        // 110 throw before any write is queued.
        if (offsetvalues.Any(offset => offset.Percent > PERCENT100 || offset.Percent % PERCENT10 != 0))
            throw new ArgumentException(Strings.OffsetOutOfRange);
        // Offset writes are queued under the shared offsets key rather than under one of the
        // per-percent tables built in the constructor.
        QueueAction(action, FeatureSet.CodedLightPwm.PwmOffsetsValues, ReadWriteStatus.ReadLed, node);
    }

    /// <summary>
    /// Method to write the offset values per channel without checking them
    /// </summary>
    /// <param name="offsetvalues">List of offset values to be written</param>
    /// <param name="node"></param>
    internal void QueueOffsetWriteDirect(List<CodedLightBuffers> offsetvalues, NetworkNode node)
    {
        // This is the same write as QueueOffsetWrite but without the percent check, so any Percent
        // value reaches WriteOffsets.
        Action action = () => WriteOffsets(offsetvalues, node);
        QueueAction(action, FeatureSet.CodedLightPwm.PwmOffsetsValues, ReadWriteStatus.ReadLed, node);
    }

    /// <summary>
    /// Clear Data For 10 Percent Read
    /// </summary>
    /// <param name="node"></param>
    internal void ResetOffsets10Percent(NetworkNode node)
    {
        // The 10 to 50 percent levels go through ApplyOffsetPercent, and 60 to 100 go through
        // ApplyOffsetRamp. This matches the split between the 10-50 and 60-100 offset CRCs.
        var action = new Action(() => ApplyOffsetPercent(node, PERCENT10));
        // Clear before queueing so rows from an earlier read don't mix with the new ones.
        FeatureData[FeatureSet.CodedLightPwm.PwmOffsets10Percent].Clear();
        QueueAction(action, FeatureSet.CodedLightPwm.PwmOffsets10Percent, ReadWriteStatus.ReadSingle, node);
    }

    /// <summary>
    /// Clear Data For 20 Percent Read
    /// </summary>
    /// <param name="node"></param>
    internal void ResetOffsets20Percent(NetworkNode node)
    {
        var action = new Action(() => ApplyOffsetPercent(node, PERCENT20));
        FeatureData[FeatureSet.CodedLightPwm.PwmOffsets20Percent].Clear();
        QueueAction(action, FeatureSet.CodedLightPwm.PwmOffsets20Percent, ReadWriteStatus.ReadSingle, node);
    }

    /// <summary>
    /// Clear Data For 30 Percent Read
    /// </summary>
    /// <param name="node"></param>
    internal void ResetOffsets30Percent(NetworkNode node)
    {
        var action = new Action(() => ApplyOffsetPercent(node, PERCENT30));
        FeatureData[FeatureSet.CodedLightPwm.PwmOffsets30Percent].Clear();
        QueueAction(action, FeatureSet.CodedLightPwm.PwmOffsets30Percent, ReadWriteStatus.ReadSingle, node);
    }

    /// <summary>
    /// Clear Data For 40 Percent Read
    /// </summary>
    /// <param name="node"></param>
    internal void ResetOffsets40Percent(NetworkNode node)
    {
        var action = new Action(() => ApplyOffsetPercent(node, PERCENT40));
        FeatureData[FeatureSet.CodedLightPwm.PwmOffsets40Percent].Clear();
        QueueAction(action, FeatureSet.CodedLightPwm.PwmOffsets40Percent, ReadWriteStatus.ReadSingle, node);
    }

    /// <summary>
    /// Clear Data For 50 Percent Read
    /// </summary>
    /// <param name="node"></param>
    internal void ResetOffsets50Percent(NetworkNode node)
    {
        var action = new Action(() => ApplyOffsetPercent(node, PERCENT50));
        FeatureData[FeatureSet.CodedLightPwm.PwmOffsets50Percent].Clear();
        QueueAction(action, FeatureSet.CodedLightPwm.PwmOffsets50Percent, ReadWriteStatus.ReadSingle, node);
    }

    /// <summary>
    /// Clear Data For 60 Percent Read
    /// </summary>
    /// <param name="node"></param>
    internal void ResetOffsets60Percent(NetworkNode node)
    {
        // The 60 to 100 percent levels use the ramp variant. Keep this in line with the 60-100 CRC
        // table.
        var action = new Action(() => ApplyOffsetRamp(node, PERCENT60));
        FeatureData[FeatureSet.CodedLightPwm.PwmOffsets60Percent].Clear();
        QueueAction(action, FeatureSet.CodedLightPwm.PwmOffsets60Percent, ReadWriteStatus.ReadSingle, node);
    }

    /// <summary>
    /// Clear Data For 70 Percent Read
    /// </summary>
    /// <param name="node"></param>
    internal void ResetOffsets70Percent(NetworkNode node)
    {
        var action = new Action(() => ApplyOffsetRamp(node, PERCENT70));
        FeatureData[FeatureSet.CodedLightPwm.PwmOffsets70Percent].Clear();
        QueueAction(action, FeatureSet.CodedLightPwm.PwmOffsets70Percent, ReadWriteStatus.ReadSingle, node);
    }

    /// <summary>
    /// Clear Data For 80 Percent Read
    /// </summary>
    /// <param name="node"></param>
    internal void ResetOffsets80Percent(NetworkNode node)
    {
        var action = new Action(() => ApplyOffsetRamp(node, PERCENT80));
        FeatureData[FeatureSet.CodedLightPwm.PwmOffsets80Percent].Clear();
        QueueAction(action, FeatureSet.CodedLightPwm.PwmOffsets80Percent, ReadWriteStatus.ReadSingle, node);
    }

    /// <summary>
    /// Clear Data For 90 Percent Read
    /// </summary>
    /// <param name="node"></param>
    internal void ResetOffsets90Percent(NetworkNode node)
    {
        var action = new Action(() => ApplyOffsetRamp(node, PERCENT90));
        FeatureData[FeatureSet.CodedLightPwm.PwmOffsets90Percent].Clear();
        QueueAction(action, FeatureSet.CodedLightPwm.PwmOffsets90Percent, ReadWriteStatus.ReadSingle, node);
    }

    /// <summary>
    /// Clear Data For 100 Percent Read
    /// </summary>
    /// <param name="node"></param>
    internal void ResetOffsets100Percent(NetworkNode node)
    {
        var action = new Action(() => ApplyOffsetRamp(node, PERCENT100));
        FeatureData[FeatureSet.CodedLightPwm.PwmOffsets100Percent].Clear();
        QueueAction(action, FeatureSet.CodedLightPwm.PwmOffsets100Percent, ReadWriteStatus.ReadSingle, node);
    }

    /// <summary>
    /// Write the calibrated led current
    /// </summary>
    /// <param name="data"></param>
    /// <param name="node"></param>
    internal void QueueCalibratedLedCurrentWrite(ushort data, NetworkNode node)
    {
        // The write itself is not range-checked here. Any ushort is queued as given.
        Action action = () => WriteCalibratedLedCurrent(data, node);
        QueueAction(action, FeatureSet.CodedLightPwm.CalibratedLedCurrent, ReadWriteStatus.ReadLed, node);
    }

    /// <summary>
    /// Reset the calibrated led current to read state
    /// </summary>
    /// <param name="node"></param>
    internal void ResetCalibratedLedCurrent(NetworkNode node)
    {
        var action = new Action(() => ReadCalibratedLedCurrent(node));
        // The table is cleared right away, before the queued read runs, so old values aren't shown
        // alongside the new one.
        FeatureData[FeatureSet.CodedLightPwm.CalibratedLedCurrent].Clear();
        QueueAction(action, FeatureSet.CodedLightPwm.CalibratedLedCurrent, ReadWriteStatus.ReadSingle, node);
    }

    /// <summary>
    /// Write reference voltage through write option
    /// </summary>
    /// <param name="data"></param>
    /// <param name="node"></param>
    internal void QueueReferenceVoltageWrite(ushort data, NetworkNode node)
    {
        // This ushort is queued as given, with no range check in this method.
        Action action = () => WriteReferenceVoltage(data, node);
        QueueAction(action, FeatureSet.CodedLightPwm.ReferenceVoltage, ReadWriteStatus.ReadLed, node);
    }

    /// <summary>
    /// Reset reference voltage to saved state
    /// </summary>
    /// <param name="node"></param>
    internal void ResetReferenceVoltage(NetworkNode node)
    {
        var action = new Action(() => ReadReferenceVoltage(node));
        // Clearing here lets AddReferenceVoltageRow leave exactly one row after the read.
        FeatureData[FeatureSet.CodedLightPwm.ReferenceVoltage].Clear();
        QueueAction(action, FeatureSet.CodedLightPwm.ReferenceVoltage, ReadWriteStatus.ReadSingle, node);
    }

    /// <summary>
    /// method to write configuration crc to node
    /// </summary>
    /// <param name="node"></param>
    internal void QueueConfigurationCrcWrite(NetworkNode node)
    {
        // The CRC is not passed in. WriteConfigurationCrc produces what it writes.
        var action = new Action(() => WriteConfigurationCrc(node));
        QueueAction(action, FeatureSet.CodedLightPwm.ConfigurationCrc, ReadWriteStatus.ReadLed, node);
    }

    /// <summary>
    /// reset configuration crc to read state
    /// </summary>
    /// <param name="node"></param>
    internal void ResetConfigurationCrc(NetworkNode node)
    {
        var action = new Action(() => ReadConfigurationCrc(node));
        FeatureData[FeatureSet.CodedLightPwm.ConfigurationCrc].Clear();
        QueueAction(action, FeatureSet.CodedLightPwm.ConfigurationCrc, ReadWriteStatus.ReadSingle, node);
    }

    /// <summary>
    /// method to write crc for 10 - 50
    /// </summary>
    /// <param name="node"></param>
    internal void QueueOffset10To50CrcWrite(NetworkNode node)
    {
        // Nothing is validated here, only queued.
        Action action = () => WriteOffset10To50Crc(node);
        QueueAction(action, FeatureSet.CodedLightPwm.Offset10To50Crc, ReadWriteStatus.ReadLed, node);
    }

    /// <summary>
    /// reset offset 10:50 to read-only state
    /// </summary>
    /// <param name="node"></param>
    internal void ResetOffset10To50Crc(NetworkNode node)
    {
        var action = new Action(() => ReadOffset10To50Crc(node));
        FeatureData[FeatureSet.CodedLightPwm.Offset10To50Crc].Clear();
        QueueAction(action, FeatureSet.CodedLightPwm.Offset10To50Crc, ReadWriteStatus.ReadSingle, node);
    }

    /// <summary>
    /// Write crc for the 60 to 100 % offset table
    /// </summary>
    /// <param name="node"></param>
    internal void QueueOffset60To100CrcWrite(NetworkNode node)
    {
        Action action = () => WriteOffset60To100Crc(node);
        QueueAction(action, FeatureSet.CodedLightPwm.Offset60To100Crc, ReadWriteStatus.ReadLed, node);
    }

    /// <summary>
    /// Reset the crc 60 100 to read-only node
    /// </summary>
    /// <param name="node"></param>
    internal void ResetOffset60To100Crc(NetworkNode node)
    {
        var action = new Action(() => ReadOffset60To100Crc(node));
        FeatureData[FeatureSet.CodedLightPwm.Offset60To100Crc].Clear();
        QueueAction(action, FeatureSet.CodedLightPwm.Offset60To100Crc, ReadWriteStatus.ReadSingle, node);
    }

    /// <summary>
    /// Prepare the tables, load the default offsets and apply the calibration
    /// </summary>
    internal void RunStartupSequence()
    {
        // Tables must exist before default offsets are loaded into them, and calibration runs on
        // the loaded defaults, so this order is required.
        PrepareTables();
        LoadDefaultOffsets();
        ApplyCalibration();
    }

    /// <summary>
    /// Adds a list of dutycycles to the dutycycle table
    /// </summary>
    /// <param name="dutyCycles">list of dutycycles to be added</param>
    protected void AppendDutyCycleRows(List<PwmLevel> dutyCycles)
    {
        foreach (var dutyCycle in dutyCycles)
        {
            // Values are added by column position: the first goes to the byte column and the
            // second to the ushort column. Each must convert to that column's type or Rows.Add
            // throws.
            FeatureData[FeatureSet.CodedLightPwm.PwmDutyCycleValues].Rows.Add(dutyCycle.Percent, dutyCycle.RawValue);
        }
    }

    /// <summary>
    /// Add coded light offset values to data table
    /// </summary>
    /// <param name="tableName"></param>
    /// <param name="offset"></param>
    protected void AddOffsetRow(string tableName, CodedLightBuffers offset)
    {
        ChangeOffset(tableName, offset);
    }

    /// <summary>
    /// Add the reference voltage read to the feature datatable
    /// </summary>
    /// <param name="data"></param>
    protected void AddReferenceVoltageRow(ushort data)
    {
        // Rows are appended, not replaced. Without ResetReferenceVoltage in between, repeated
        // reads leave several rows.
        FeatureData[FeatureSet.CodedLightPwm.ReferenceVoltage].Rows.Add(data);
    }

    /// <summary>
    /// Add the calibrated led current
    /// </summary>
    /// <param name="data"></param>
    protected void AddCalibratedCurrentRow(ushort data)
    {
        // Rows are appended here too. ResetCalibratedLedCurrent clears the table before each new
        // read.
        FeatureData[FeatureSet.CodedLightPwm.CalibratedLedCurrent].Rows.Add(data);
    }

    /// <summary>
    /// Add configuration crc to data table
    /// </summary>
    /// <param name="data"></param>
    protected void AddConfigurationCrcRow(byte data)
    {
        // This appends one row per read. ResetConfigurationCrc clears the table first.
        FeatureData[FeatureSet.CodedLightPwm.ConfigurationCrc].Rows.Add(data);
    }

    /// <summary>
    /// Add crc 10-50 offset to data table
    /// </summary>
    /// <param name="data"></param>
    protected void AddOffset10To50CrcRow(byte data)
    {
        FeatureData[FeatureSet.CodedLightPwm.Offset10To50Crc].Rows.Add(data);
    }

    /// <summary>
    /// add crc 60-100 to data table
    /// </summary>
    /// <param name="data"></param>
    protected void AddOffset60To100CrcRow(byte data)
    {
        FeatureData[FeatureSet.CodedLightPwm.Offset60To100Crc].Rows.Add(data);
    }

    /// <summary>
    /// Configure the datatable for offset values
    /// </summary>
    /// <param name="offsetDataTable"></param>
    private static void ConfigureOffsetTable(DataTable offsetDataTable)
    {
        // Rows are added by position in ChangeOffset, so reordering these columns moves values
        // into the wrong fields. The names are the ones the data handler reads the rows by, in
        // the order the buffers are written: minus one, minus H, zero, plus H, plus one.
        offsetDataTable.Columns.Add(FeatureSet.CodedLightPwm.PwmOffsetsSmallHMinusOneValues, typeof(short));
        offsetDataTable.Columns.Add(FeatureSet.CodedLightPwm.PwmOffsetsSmallHMinusHValues, typeof(short));
        offsetDataTable.Columns.Add(FeatureSet.CodedLightPwm.PwmOffsetsSmallHZeroValues, typeof(short));
        offsetDataTable.Columns.Add(FeatureSet.CodedLightPwm.PwmOffsetsSmallHPlusHValues, typeof(short));
        offsetDataTable.Columns.Add(FeatureSet.CodedLightPwm.PwmOffsetsSmallHPlusOneValues, typeof(short));
    }

    /// <summary>
    /// Add one row per buffer of the offset values to the datatable
    /// </summary>
    /// <param name="tableName">tablename in which the values are to be updated</param>
    /// <param name="offset">offset values to be added </param>
    private void ChangeOffset(string tableName, CodedLightBuffers offset)
    {
        // Each buffer needs at least five entries or indexing throws. The five values go into the
        // five columns in the order ConfigureOffsetTable created them.
        FeatureData[tableName].Rows.Add(offset.FirstBuffer[0], offset.FirstBuffer[1], offset.FirstBuffer[2], offset.FirstBuffer[3], offset.FirstBuffer[4]);
        // Every call appends five rows, one per buffer, so one offset set always takes five rows
        // in the table.
        FeatureData[tableName].Rows.Add(offset.SecondBuffer[0], offset.SecondBuffer[1], offset.SecondBuffer[2], offset.SecondBuffer[3], offset.SecondBuffer[4]);
        FeatureData[tableName].Rows.Add(offset.ThirdBuffer[0], offset.ThirdBuffer[1], offset.ThirdBuffer[2], offset.ThirdBuffer[3], offset.ThirdBuffer[4]);
        FeatureData[tableName].Rows.Add(offset.FourthBuffer[0], offset.FourthBuffer[1], offset.FourthBuffer[2], offset.FourthBuffer[3], offset.FourthBuffer[4]);
        FeatureData[tableName].Rows.Add(offset.FifthBuffer[0], offset.FifthBuffer[1], offset.FifthBuffer[2], offset.FifthBuffer[3], offset.FifthBuffer[4]);
    }
    #endregion Methods
}
