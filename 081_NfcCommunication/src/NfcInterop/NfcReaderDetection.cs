using System.Collections.Generic;
using System.Linq;
using DeviceLayerInterface.Hardware;

namespace NfcCommunication.NfcInterop
{
    internal static class NfcReaderDetection
    {
        /// <summary>
        /// Lists the readers plugged in. A CR95HF is one type; every other reader is of the
        /// LCN9600 type, and with supportedReadersOnly only the three LCN96x0 models are listed.
        /// </summary>
        internal static List<NfcReader> GetConnectedReaders(bool supportedReadersOnly)
        {
            var supportedNames = new[] { NfcMessageStrings.ZentevikLCN9610HardwareName, NfcMessageStrings.ZentevikLCN9620HardwareName, NfcMessageStrings.ZentevikLCN9630HardwareName };
            return NfcNative.GetReaders()
                .Select(r => new NfcReader(r.UniqueId, r.Name, r.Name == NfcMessageStrings.CR95HF ? NfcReader.ReaderType.CR95HF : NfcReader.ReaderType.ZENTEVIK_LCN9600))
                .Where(r => !supportedReadersOnly || r.Type == NfcReader.ReaderType.CR95HF || supportedNames.Contains(r.ReaderName))
                .ToList();
        }
    }
}
