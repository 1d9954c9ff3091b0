/*
 * Parses an XML description of diagnostics values into single, bit-collection and list value
 * objects, then requests each value's memory-bank field from the device and fills in the results
 * as responses arrive. GetDiagnosticsStructureFromXml builds the value list.
 * ReadDiagnosticsValuesFromDriver registers each value under a node, data container and field key
 * and sends one read per value. DataChangedHandler looks each response back up by that key,
 * converts its bytes and counts down a pending counter, raising ReadDone at zero. The key
 * dictionary and counter are reset on every read call, so starting a new read before earlier
 * responses arrive discards the earlier keys.
 */
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace FeatureDiagnostics
{
    [Obsolete]
    public class DiagnosticsLegacyReader
    {
        /// <summary>
        /// Raised when the pending counter reaches zero. It carries the event args of the response
        /// that was handled last.
        /// </summary>
        public event EventHandler<DataChangedEventArgs> ReadDone;

        private readonly IMemoryBankLoader _memoryBankLoader;
        /// <summary>
        /// Maps each requested key to the value object its response should fill. Lookups in the
        /// handler depend on DcDataKey equality matching keys rebuilt from the response's memory
        /// layout item.
        /// </summary>
        private readonly Dictionary<DcDataKey, DiagnosticsLegacyValue> _keyDictionary;
        /// <summary>
        /// Counts the responses still expected. Each read call sets it to the value count, and it
        /// is decremented only for responses whose key is found.
        /// </summary>
        private int _messageQueueLength;

        public DiagnosticsLegacyReader(IMemoryBankLoader memoryBankLoader)
        {
            _memoryBankLoader = memoryBankLoader;
            _keyDictionary = new Dictionary<DcDataKey, DiagnosticsLegacyValue>();
        }

        /// <summary>
        /// Takes XML text, not a path. Any exception is rethrown as an XmlException that keeps only
        /// the original message. This covers parse errors, a missing or repeated element caught by
        /// Single, and an unknown type attribute.
        /// </summary>
        public IList<DiagnosticsLegacyValue> GetDiagnosticsStructureFromXml(string diagnosticsFile)
        {
            IList<DiagnosticsLegacyValue> diagnosticsValues = new List<DiagnosticsLegacyValue>();
            try
            {
                var doc = XDocument.Parse(diagnosticsFile);
                var diagnosticsNodes = doc.Descendants("DiagData").Elements("Data").ToList();

                foreach (var diagnosticsNode in diagnosticsNodes)
                {
                    // Single throws unless the Data node has exactly one MemoryBank descendant.
                    // DisplayUnit, Operation and Factor below follow the same rule.
                    var dataContainer = diagnosticsNode.Descendants("MemoryBank").Select(x => x.Value).Single();
                    var displayUnit = diagnosticsNode.Descendants("DisplayUnit").Select(x => x.Value).Single();
                    var operation = diagnosticsNode.Descendants("Operation").Select(x => x.Value).Single();
                    int alterationFactor;
                    int? alterationSigned = null;
                    // A Factor that is not integer text leaves AlterationFactor null instead of
                    // failing, but the element itself must still be present.
                    if (int.TryParse(diagnosticsNode.Descendants("Factor").Select(x => x.Value).Single(), out alterationFactor))
                    {
                        alterationSigned = alterationFactor;
                    }
                    var children = diagnosticsNode.Descendants("Data").ToList();
                    // The nested Data element's type attribute selects the branch. If the
                    // attribute is missing, reading Value on null throws, and the catch below
                    // wraps that error.
                    var dataType = diagnosticsNode.Descendants("Data").Select(x => x.Attribute("type")).Single().Value;

                    switch (dataType)
                    {
                        case "Single":
                            var singleValue = ConvertXElementToNewDiagnosticsObject(children.Descendants("Single").Single());

                            singleValue.MemoryBank = dataContainer;
                            singleValue.DisplayUnit = displayUnit;
                            singleValue.MathOperator = operation;
                            singleValue.AlterationFactor = alterationSigned;

                            diagnosticsValues.Add(singleValue);
                            break;
                        case "BitCollection":
                            var bitCollectionValue = new BitCollectionDiagnosticsLegacyValue
                            {
                                BitValues = new List<BitSingleDiagnosticsLegacyValue>(),
                                MemoryBank = dataContainer,
                                DisplayUnit = displayUnit,
                                MathOperator = operation,
                                AlterationFactor = alterationSigned
                            };
                            var bitCollections = children.Descendants("BitCollection").ToList();

                            // Single runs over all collected BitCollection elements together, so
                            // only one DisplayValues may exist across them.
                            bitCollectionValue.SwName = bitCollections.Descendants("DisplayValues").Select(x => x.Value).Single();

                            var bitValues = bitCollections.Elements("BitValues").ToList();
                            foreach (var bitValue in bitValues)
                            {
                                BitSingleDiagnosticsLegacyValue bitSingle = new BitSingleDiagnosticsLegacyValue();

                                bitSingle.DisplayName = bitValue.Descendants("Name").Select(x => x.Value).Single();
                                // Bit must be integer text. Otherwise int.Parse throws
                                // FormatException, which surfaces as an XmlException.
                                bitSingle.DisplayBit = int.Parse(bitValue.Descendants("Bit").Select(x => x.Value).Single());

                                bitCollectionValue.BitValues.Add(bitSingle);
                            }
                            diagnosticsValues.Add(bitCollectionValue);
                            break;
                        case "List":
                            var listValue = new ListDiagnosticsLegacyValue
                            {
                                MemoryBank = dataContainer,
                                DisplayUnit = displayUnit,
                                AlterationFactor = alterationSigned,
                                MathOperator = operation
                            };
                            var listNodes = children.Descendants("List").ToList();

                            listValue.DisplayName = listNodes.Descendants("Name").Select(x => x.Value).Single();
                            listValue.SwName = listNodes.Descendants("DisplayValues").Select(x => x.Value).Single();

                            var listItems = listNodes.Elements("ListValues").ToList();
                            // Each ListValues element becomes one item named by its full text. The
                            // item count later sets how the response bytes are split.
                            listValue.ListItems = listItems.Select(listItem => new DiagnosticsLegacyValueListItem
                            {
                                DisplayName = listItem.Value
                            }).ToList();

                            diagnosticsValues.Add(listValue);
                            break;
                        default:
                            // This is thrown inside the try, so callers receive it as an
                            // XmlException.
                            throw new Exception($"Unknown diagnostics - value data type {dataType}");
                    }
                }
                return diagnosticsValues;
            }
            catch (Exception e)
            {
                throw new XmlException($"Reading diagnostics values from diagnostics description data failed with exception '{e.Message}'");
            }
        }

        /// <summary>
        /// Reads only Name and DisplayValues. The caller sets memory bank, unit, operator and
        /// factor afterwards.
        /// </summary>
        private static SingleDiagnosticsLegacyValue ConvertXElementToNewDiagnosticsObject(XElement singleNode)
        {
            var newObject = new SingleDiagnosticsLegacyValue
            {
                DisplayName = singleNode.Descendants("Name").Select(x => x.Value).Single(),
                SwName = singleNode.Descendants("DisplayValues").Select(x => x.Value).Single()
            };

            return newObject;

        }

        /// <summary>
        /// Returns a copy of length bytes starting at from. For a 6-byte array, from 4 with length
        /// 2 succeeds, while length 3 fails the fit check.
        /// </summary>
        private static IEnumerable<byte> SubArray(byte[] array, int from, int length)
        {
            if (array == null)
                throw new ArgumentNullException(nameof(array), "Source arrray is null!");

            if (array.Length == 0)
                throw new ArgumentException("Source array length is zero!");

            if (from < 0 || from >= array.Length)
                throw new ArgumentException("Array index is out of range!");

            if (length < 1)
                throw new ArgumentException("Length param is invalid!");

            if ((from + length) > array.Length)
                throw new ArgumentException("Length doesn't fit to source array length!");

            var retArr = new byte[length];
            Array.Copy(array, from, retArr, 0, length);

            return retArr;
        }

        /// <summary>
        /// Splits the response evenly across the list items. For example, 8 bytes and 4 items give
        /// 2-byte chunks at offsets 0, 2, 4 and 6. An empty item list makes the modulo throw
        /// DivideByZeroException.
        /// </summary>
        private static void SetValuesToDiagnosticValueList(ListDiagnosticsLegacyValue listValue, byte[] data)
        {
            if (data.Length%listValue.ListItems.Count != 0)
                throw new ArgumentException("Hal message doesn't fit diagnostics values!", listValue.SwName);
            var itemLength = data.Length/listValue.ListItems.Count;

            int i;
            for (i = 0; i < listValue.ListItems.Count;)
            {
                var subArray = SubArray(data, i*itemLength, itemLength);
                listValue.ListItems[i].DriverValue = AsNumeric(subArray);
                i += 1;
            }
        }

        /// <summary>
        /// Reads the bytes as little-endian unsigned. Reversing puts the most significant byte
        /// first, and each step shifts left 8 and adds, so {0x34, 0x12} yields 0x1234. With more
        /// than four bytes, the higher ones shift out, leaving the value of the first four.
        /// </summary>
        private static uint AsNumeric(IEnumerable<byte> data)
        {
            IEnumerable<byte> orderedBytes = data.Reverse();
            uint val = 0;
            foreach (byte b in orderedBytes)
            {
                val = (uint)((val << 8) + (uint)b);
            }
            return val;
        }

        /// <summary>
        /// The counter is set before any request is sent. With an empty list, no read is sent, so
        /// ReadDone is never raised.
        /// </summary>
        public void ReadDiagnosticsValuesFromDriver(IList<DiagnosticsLegacyValue> diagnosticsValues,
            NetworkNode node)
        {
            _messageQueueLength = diagnosticsValues.Count;
            _keyDictionary.Clear();
            foreach (var value in diagnosticsValues)
            {
                string dataContainer = value.MemoryBank;
                string field = value.SwName;
                var key = new DcDataKey { Node = node, DataContainer = dataContainer, Field = field };
                // The key is added before its read is issued, so a response delivered during
                // DataContainerRead can already find it.
                _keyDictionary.Add(key, value);
                _memoryBankLoader.DataContainerRead(node, dataContainer, field,
                    DataChangedHandler, null);
            }
        }

        /// <summary>
        /// Rebuilds the key from the response's DC and Addr through the memory layout, because the
        /// response carries no reference to the requesting value.
        /// </summary>
        private void DataChangedHandler(object sender, DataChangedEventArgs eventArgs)
        {
            CommunicationMessage responseMsg = eventArgs.CommunicationMessage;
            if (responseMsg != null)
            {
                DcDataKey dataKey = new DcDataKey
                {
                    Node = responseMsg.Node,
                    DataContainer = _memoryBankLoader.MemoryLayout.GetItem((int)responseMsg.DC, (int)responseMsg.Addr).DCName,
                    Field = _memoryBankLoader.MemoryLayout.GetItem((int)responseMsg.DC, (int)responseMsg.Addr).Identifier
                };
                // Computed for every response but used only for single and bit-collection values.
                // List values decode their own chunks.
                uint value = AsNumeric(responseMsg.Data);
                DiagnosticsLegacyValue diagnosticsValue;

                if (_keyDictionary.TryGetValue(dataKey, out diagnosticsValue))
                {
                    var singleDiagnosticsValue = (diagnosticsValue as SingleDiagnosticsLegacyValue);
                    var listDiagnosticsValue = (diagnosticsValue as ListDiagnosticsLegacyValue);
                    var collectionDiagnosticsValue = (diagnosticsValue as BitCollectionDiagnosticsLegacyValue);

                    if (singleDiagnosticsValue != null)
                    {
                        singleDiagnosticsValue.DriverValue = value;
                    }
                    else if (listDiagnosticsValue != null)
                    {
                        SetValuesToDiagnosticValueList(listDiagnosticsValue, responseMsg.Data);
                    }
                    else if (collectionDiagnosticsValue != null)
                    {
                        foreach (var bitValue in collectionDiagnosticsValue.BitValues)
                        {
                            // Each bit entry receives the same full value. DisplayBit is not
                            // applied here.
                            bitValue.DriverValue = value;
                        }
                    }

                    --_messageQueueLength;
                }
            }
            // This check also runs for null or unmatched responses. Once the counter is zero, any
            // further such response raises ReadDone again.
            if (_messageQueueLength == 0)
            {
                OnReadDone(eventArgs);
            }
        }

        private void OnReadDone(DataChangedEventArgs e)
        {
            // Copying to a local keeps the handler from changing between the null check and the
            // invoke.
            var handler = ReadDone;
            handler?.Invoke(this, e);
        }
    }
}
