using System;
using System.Data;
using System.Text;

using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

/// <summary>
/// Base for coded-light injector scripts. It keeps one single-column table per setting in
/// FeatureData, keyed by that setting's name. Each Request method clears that table and queues a
/// read or write for one node. Derived classes supply the actual transfers through the abstract
/// members below.
/// </summary>
internal abstract class CodedLightInjectorFeature : FeatureGenerics.Scripts.FeatureScript
{
    /// <summary>
    /// The character used for Padding. Padding Character: \0.
    /// </summary>
    protected const char PADDING_CHARACTER = '\0';

    /// <summary>
    /// Initializes a new instance of the <see cref="CodedLightInjectorFeature"/> class with a specified communications manager.
    /// </summary>
    /// <param name="commManager">The reference to the <see cref="ICommunicationManager"/> instance containing all communication interfaces.</param>
    protected CodedLightInjectorFeature(ICommunicationManager commManager)
        : base(commManager, null)
    {
        // Each table and its only column share the setting's name, so rows can be read by that one
        // key. Adding a key twice to FeatureData would throw, so every setting appears exactly
        // once.
        DataTable featureTableAbsRel = new DataTable(FeatureSet.CodedLightInjector.AbsRel);
        featureTableAbsRel.Columns.Add(FeatureSet.CodedLightInjector.AbsRel, typeof(byte));
        base.FeatureData.Add(FeatureSet.CodedLightInjector.AbsRel, featureTableAbsRel);

        DataTable featureTableSymbolRate = new DataTable(FeatureSet.CodedLightInjector.SymbolRate);
        // The column holds a ushort, matching the two-byte value that RequestSymbolRateSet sends.
        featureTableSymbolRate.Columns.Add(FeatureSet.CodedLightInjector.SymbolRate, typeof(ushort));
        base.FeatureData.Add(FeatureSet.CodedLightInjector.SymbolRate, featureTableSymbolRate);

        DataTable featureTableUseRandomData = new DataTable(FeatureSet.CodedLightInjector.UseRandomData);
        featureTableUseRandomData.Columns.Add(FeatureSet.CodedLightInjector.UseRandomData, typeof(bool));
        base.FeatureData.Add(FeatureSet.CodedLightInjector.UseRandomData, featureTableUseRandomData);

        DataTable featureTableImi = new DataTable(FeatureSet.CodedLightInjector.Imi);
        featureTableImi.Columns.Add(FeatureSet.CodedLightInjector.Imi, typeof(byte));
        base.FeatureData.Add(FeatureSet.CodedLightInjector.Imi, featureTableImi);

        DataTable featureTableModDepth = new DataTable(FeatureSet.CodedLightInjector.ModulationDepth);
        featureTableModDepth.Columns.Add(FeatureSet.CodedLightInjector.ModulationDepth, typeof(byte));
        base.FeatureData.Add(FeatureSet.CodedLightInjector.ModulationDepth, featureTableModDepth);

        DataTable featureTableEnable = new DataTable(FeatureSet.CodedLightInjector.Enabled);
        featureTableEnable.Columns.Add(FeatureSet.CodedLightInjector.Enabled, typeof(bool));
        base.FeatureData.Add(FeatureSet.CodedLightInjector.Enabled, featureTableEnable);

        DataTable featureTableIpi = new DataTable(FeatureSet.CodedLightInjector.Ipi);
        featureTableIpi.Columns.Add(FeatureSet.CodedLightInjector.Ipi, typeof(byte));
        base.FeatureData.Add(FeatureSet.CodedLightInjector.Ipi, featureTableIpi);

        DataTable featureTableDataLength = new DataTable(FeatureSet.CodedLightInjector.DataLength);
        featureTableDataLength.Columns.Add(FeatureSet.CodedLightInjector.DataLength, typeof(byte));
        base.FeatureData.Add(FeatureSet.CodedLightInjector.DataLength, featureTableDataLength);

        DataTable featureTableCLData = new DataTable(FeatureSet.CodedLightInjector.CodedLightData);
        // Coded-light data is cached as a string column, while writes convert the string to a byte
        // array.
        featureTableCLData.Columns.Add(FeatureSet.CodedLightInjector.CodedLightData, typeof(string));
        base.FeatureData.Add(FeatureSet.CodedLightInjector.CodedLightData, featureTableCLData);

        DataTable featureTableCrc = new DataTable(FeatureSet.CodedLightInjector.Crc);
        DataColumn colCrc = featureTableCrc.Columns.Add(FeatureSet.CodedLightInjector.Crc, typeof(byte));
        base.FeatureData.Add(FeatureSet.CodedLightInjector.Crc, featureTableCrc);

        DataTable featureTableCrcEnable = new DataTable(FeatureSet.CodedLightInjector.UseCrc);
        featureTableCrcEnable.Columns.Add(FeatureSet.CodedLightInjector.UseCrc, typeof(bool));
        base.FeatureData.Add(FeatureSet.CodedLightInjector.UseCrc, featureTableCrcEnable);

        DataTable featureTableCrcPreloadValue = new DataTable(FeatureSet.CodedLightInjector.CrcPreloadValue);
        DataColumn colCrcPreloadValueEnable = featureTableCrcPreloadValue.Columns.Add(FeatureSet.CodedLightInjector.CrcPreloadValue, typeof(byte));
        base.FeatureData.Add(FeatureSet.CodedLightInjector.CrcPreloadValue, featureTableCrcPreloadValue);
    }

    /// <summary>
    /// Generated getter for UseCrc in Featurecoded_light_injector
    /// </summary>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestUseCrcReset(NetworkNode node)
    {
        // Clearing before queueing drops any cached value, so an empty table means a result is
        // still pending. The queued action is expected to fill the table again.
        base.FeatureData[FeatureSet.CodedLightInjector.UseCrc].Clear();
        // The delegate captures node, so it acts on the node given here even if the caller reuses
        // its variable later. The key and the Read status let the queue tag the request by setting
        // and direction.
        base.QueueAction(delegate()
        {
            this.ResetUseCrc(node);
        }, FeatureSet.CodedLightInjector.UseCrc, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Generated setter for UseCrc in Featurecoded_light_injector
    /// </summary>
    /// <param name="enabled">FieldType is bool.</param>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestUseCrcUpdate(bool enabled, NetworkNode node)
    {
        // Any cached value is dropped before the write is queued, so a stale reading is not shown
        // while the write is pending.
        base.FeatureData[FeatureSet.CodedLightInjector.UseCrc].Clear();
        base.QueueAction(delegate()
        {
            this.SetUseCrc(enabled, node);
        }, FeatureSet.CodedLightInjector.UseCrc, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Generated getter for CrcPreloadValue in Featurecoded_light_injector
    /// </summary>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestCrcPreloadReset(NetworkNode node)
    {
        // Clearing this table only affects the preload value's cache, not the CRC table.
        base.FeatureData[FeatureSet.CodedLightInjector.CrcPreloadValue].Clear();
        base.QueueAction(delegate()
        {
            this.ResetCrcPreloadValue(node);
        }, FeatureSet.CodedLightInjector.CrcPreloadValue, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Generated setter for CrcPreloadValue in Featurecoded_light_injector
    /// </summary>
    /// <param name="data">FieldType is byte.</param>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestCrcPreloadSet(byte data, NetworkNode node)
    {
        // The byte is queued as is, with no range check.
        base.FeatureData[FeatureSet.CodedLightInjector.CrcPreloadValue].Clear();
        base.QueueAction(delegate()
        {
            this.SetCrcPreloadValue(data, node);
        }, FeatureSet.CodedLightInjector.CrcPreloadValue, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Generated getter for Crc in Featurecoded_light_injector
    /// </summary>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestCrcReset(NetworkNode node)
    {
        base.FeatureData[FeatureSet.CodedLightInjector.Crc].Clear();
        base.QueueAction(delegate()
        {
            this.ResetCrcData(node);
        }, FeatureSet.CodedLightInjector.Crc, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Generated request for the Crc value in Featurecoded_light_injector
    /// </summary>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestCrcValueReset(NetworkNode node)
    {
        // This shares the Crc table with RequestCrcReset, so each clears the other's cached
        // result. Unlike RequestCrcReset, it is queued with Write status.
        base.FeatureData[FeatureSet.CodedLightInjector.Crc].Clear();
        base.QueueAction(delegate()
        {
            this.ResetCrcValue(node);
        }, FeatureSet.CodedLightInjector.Crc, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Generated getter for Enabled in Featurecoded_light_injector
    /// </summary>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestEnabledReset(NetworkNode node)
    {
        base.FeatureData[FeatureSet.CodedLightInjector.Enabled].Clear();
        base.QueueAction(delegate()
        {
            this.ResetEnabled(node);
        }, FeatureSet.CodedLightInjector.Enabled, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Generated setter for Enabled in Featurecoded_light_injector
    /// </summary>
    /// <param name="enabled">FieldType is bool.</param>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestEnabledSet(bool enabled, NetworkNode node)
    {
        base.FeatureData[FeatureSet.CodedLightInjector.Enabled].Clear();
        base.QueueAction(delegate()
        {
            this.SetEnabled(enabled, node);
        }, FeatureSet.CodedLightInjector.Enabled, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Generated getter for SymbolRate in Featurecoded_light_injector
    /// </summary>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestSymbolRateReset(NetworkNode node)
    {
        base.FeatureData[FeatureSet.CodedLightInjector.SymbolRate].Clear();
        base.QueueAction(delegate()
        {
            this.ResetSymbolRate(node);
        }, FeatureSet.CodedLightInjector.SymbolRate, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Implementation of Featurecoded_light_injector
    /// </summary>
    internal void Reset()
    {
        // Resetting is left entirely to the derived class. Nothing is cleared here.
        this.OnReset();
    }

    /// <summary>
    /// Generated setter for SymbolRate in Featurecoded_light_injector
    /// </summary>
    /// <param name="data">FieldType is UInt16.</param>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestSymbolRateSet(ushort data, NetworkNode node)
    {
        // The symbol rate is checked against both bounds before anything else happens, so a
        // rejected value throws an ArgumentException, leaves the cached table untouched and queues
        // nothing. The bounds are looked up at call time, not held as constants here.
        if (data < IndexLookup.fr(12))
        {
            // The message is built from node.Name, so a null node fails with a
            // NullReferenceException, not the range error.
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, data, node.Name));
        }
        if (data > IndexLookup.fr(13))
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, data, node.Name));
        }
        // The cache is cleared only after validation succeeds. Until the queued write completes,
        // readers of this table see no rows instead of the old value.
        base.FeatureData[FeatureSet.CodedLightInjector.SymbolRate].Clear();
        base.QueueAction(delegate()
        {
            // The ushort is sent as two bytes in the host's byte order. On little-endian hardware
            // 0x1234 becomes { 0x34, 0x12 }. SetSymbolRate implementations must read it back in
            // the same order.
            this.SetSymbolRate(BitConverter.GetBytes(data), node);
        }, FeatureSet.CodedLightInjector.SymbolRate, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Generated getter for ModulationDepth in Featurecoded_light_injector
    /// </summary>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestModulationDepthReset(NetworkNode node)
    {
        base.FeatureData[FeatureSet.CodedLightInjector.ModulationDepth].Clear();
        base.QueueAction(delegate()
        {
            this.ResetModulationDepth(node);
        }, FeatureSet.CodedLightInjector.ModulationDepth, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Generated setter for ModulationDepth in Featurecoded_light_injector
    /// </summary>
    /// <param name="data">FieldType is byte.</param>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestModulationDepthSet(byte data, NetworkNode node)
    {
        // The lower and upper limits come from two different lookup entries. Both checks must pass
        // before the cache is cleared.
        if (data < IndexLookup.fr(11))
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, data, node.Name));
        }
        if (data > IndexLookup.fr(14))
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, data, node.Name));
        }
        base.FeatureData[FeatureSet.CodedLightInjector.ModulationDepth].Clear();
        base.QueueAction(delegate()
        {
            this.SetModulationDepth(data, node);
        }, FeatureSet.CodedLightInjector.ModulationDepth, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Generated getter for AbsRel in Featurecoded_light_injector
    /// </summary>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestAbsRelReset(NetworkNode node)
    {
        base.FeatureData[FeatureSet.CodedLightInjector.AbsRel].Clear();
        base.QueueAction(delegate()
        {
            this.ResetAbsRel(node);
        }, FeatureSet.CodedLightInjector.AbsRel, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Generated setter for AbsRel in Featurecoded_light_injector
    /// </summary>
    /// <param name="data">FieldType is byte.</param>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestAbsRelSet(byte data, NetworkNode node)
    {
        // Only an upper bound is checked here, because a byte can never be below zero. The bound
        // is exclusive, so the accepted values are zero up to one less than the looked-up limit.
        if (data >= IndexLookup.fr(1))
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, data, node.Name));
        }
        base.FeatureData[FeatureSet.CodedLightInjector.AbsRel].Clear();
        base.QueueAction(delegate()
        {
            this.SetAbsRel(data, node);
        }, FeatureSet.CodedLightInjector.AbsRel, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Implementation of Featurecoded_light_injector
    /// </summary>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestDataLengthReset(NetworkNode node)
    {
        base.FeatureData[FeatureSet.CodedLightInjector.DataLength].Clear();
        base.QueueAction(delegate()
        {
            this.ResetDataLength(node);
        }, FeatureSet.CodedLightInjector.DataLength, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Generated setter for DataLength in Featurecoded_light_injector
    /// </summary>
    /// <param name="data">FieldType is byte.</param>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestDataLengthSet(byte data, NetworkNode node)
    {
        // Both limits are inclusive here. A length equal to either looked-up limit is accepted.
        if (data < IndexLookup.fr(0))
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, data, node.Name));
        }
        if (data > IndexLookup.fr(3))
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, data, node.Name));
        }
        base.FeatureData[FeatureSet.CodedLightInjector.DataLength].Clear();
        base.QueueAction(delegate()
        {
            this.SetDataLength(data, node);
        }, FeatureSet.CodedLightInjector.DataLength, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Implementation of Featurecoded_light_injector
    /// </summary>
    /// <param name="value">hexadecimal string</param>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestCodedLightDataSet(string value, NetworkNode node)
    {
        // Empty or odd input is not rejected here; it goes to the parser when the action runs.
        base.FeatureData[FeatureSet.CodedLightInjector.CodedLightData].Clear();
        base.QueueAction(delegate()
        {
            // The hex string is parsed only when the queued action runs, not when it is requested.
            // A malformed string therefore fails inside the queue, after the cached table has
            // already been cleared, and not at this call.
            this.SetCodedLightData(Conversion.ParseHexStringToByteArray(value), node);
        }, FeatureSet.CodedLightInjector.CodedLightData, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Implementation of Featurecoded_light_injector
    /// </summary>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestCodedLightDataReset(NetworkNode node)
    {
        base.FeatureData[FeatureSet.CodedLightInjector.CodedLightData].Clear();
        base.QueueAction(delegate()
        {
            this.ResetCodedLightData(node);
        }, FeatureSet.CodedLightInjector.CodedLightData, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Generated getter for UseRandomData in Featurecoded_light_injector
    /// </summary>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestUseRandomDataReset(NetworkNode node)
    {
        base.FeatureData[FeatureSet.CodedLightInjector.UseRandomData].Clear();
        base.QueueAction(delegate()
        {
            this.ResetUseRandomData(node);
        }, FeatureSet.CodedLightInjector.UseRandomData, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Generated setter for UseRandomData in Featurecoded_light_injector
    /// </summary>
    /// <param name="enabled">FieldType is bool.</param>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestUseRandomDataSet(bool enabled, NetworkNode node)
    {
        base.FeatureData[FeatureSet.CodedLightInjector.UseRandomData].Clear();
        base.QueueAction(delegate()
        {
            this.SetUseRandomData(enabled, node);
        }, FeatureSet.CodedLightInjector.UseRandomData, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Generated getter for Imi in Featurecoded_light_injector
    /// </summary>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestImiReset(NetworkNode node)
    {
        base.FeatureData[FeatureSet.CodedLightInjector.Imi].Clear();
        base.QueueAction(delegate()
        {
            this.ResetImi(node);
        }, FeatureSet.CodedLightInjector.Imi, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Generated setter for Imi in Featurecoded_light_injector
    /// </summary>
    /// <param name="data">FieldType is byte.</param>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestImiSet(byte data, NetworkNode node)
    {
        // Unlike the symbol rate, modulation depth, mode and data length setters, this value is
        // queued without any range check.
        base.FeatureData[FeatureSet.CodedLightInjector.Imi].Clear();
        base.QueueAction(delegate()
        {
            this.SetImi(data, node);
        }, FeatureSet.CodedLightInjector.Imi, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Generated getter for Ipi in Featurecoded_light_injector
    /// </summary>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestIpiReset(NetworkNode node)
    {
        base.FeatureData[FeatureSet.CodedLightInjector.Ipi].Clear();
        base.QueueAction(delegate()
        {
            this.ResetIpi(node);
        }, FeatureSet.CodedLightInjector.Ipi, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Generated setter for Ipi in Featurecoded_light_injector
    /// </summary>
    /// <param name="data">FieldType is byte.</param>
    /// <param name="node">Node which shall be affected.</param>
    internal void RequestIpiSet(byte data, NetworkNode node)
    {
        // No range check is made before this value is queued.
        base.FeatureData[FeatureSet.CodedLightInjector.Ipi].Clear();
        base.QueueAction(delegate()
        {
            this.SetIpi(data, node);
        }, FeatureSet.CodedLightInjector.Ipi, ReadWriteStatus.Write, node);
    }

    #region Fields

    protected abstract void ResetUseCrc(NetworkNode node);

    protected abstract void SetUseCrc(bool enabled, NetworkNode node);

    protected abstract void ResetCrcPreloadValue(NetworkNode node);

    protected abstract void SetCrcPreloadValue(byte data, NetworkNode node);

    /// <summary>
    /// Generated method for getting all Imi information in Featurecoded_light_injector..
    /// </summary>
    /// <param name="node">Node which shall be affected.</param>
    protected abstract void ResetImi(NetworkNode node);

    /// <summary>
    /// Generated method for setting Imi information in Featurecoded_light_injector.
    /// </summary>
    /// <param name="data">FieldType is byte.</param>
    /// <param name="node">Node which shall be affected.</param>
    protected abstract void SetImi(byte data, NetworkNode node);

    /// <summary>
    /// Implementation of Featurecoded_light_injector
    /// </summary>
    /// <param name="node">Node which shall be affected.</param>
    protected abstract void ResetIpi(NetworkNode node);

    protected abstract void ResetUseRandomData(NetworkNode node);
    protected abstract void SetIpi(byte data, NetworkNode node);
    protected abstract void SetUseRandomData(bool enabled, NetworkNode node);

    /// <summary>
    /// Implementation of Featurecoded_light_injector
    /// </summary>
    /// <param name="node">Node which shall be affected.</param>
    protected abstract void ResetEnabled(NetworkNode node);
    protected abstract void SetEnabled(bool enabled, NetworkNode node);
    protected abstract void ResetSymbolRate(NetworkNode node);

    /// <summary>
    /// This receives the raw bytes from BitConverter, so an implementation must take the host byte
    /// order into account.
    /// </summary>
    protected abstract void SetSymbolRate(byte[] data, NetworkNode node);

    /// <summary>
    /// Implementation of Featurecoded_light_injector
    /// </summary>
    /// <param name="node">Node which shall be affected.</param>
    protected abstract void ResetModulationDepth(NetworkNode node);

    protected abstract void SetModulationDepth(byte data, NetworkNode node);
    protected abstract void ResetAbsRel(NetworkNode node);

    protected abstract void SetAbsRel(byte data, NetworkNode node);
    protected abstract void ResetDataLength(NetworkNode node);
    protected abstract void SetDataLength(byte data, NetworkNode node);
    protected abstract void ResetCodedLightData(NetworkNode node);
    /// <summary>
    /// This receives the bytes parsed from the caller's hex string, not the string itself.
    /// </summary>
    protected abstract void SetCodedLightData(byte[] data, NetworkNode node);
    protected abstract void ResetCrcData(NetworkNode node);
    protected abstract void OnReset();

    /// <summary>
    /// Generated method for getting the Crc value in reference to Network object in Featurecoded_light_injector.
    /// </summary>
    protected abstract void ResetCrcValue(NetworkNode node);

}
#endregion Fields
