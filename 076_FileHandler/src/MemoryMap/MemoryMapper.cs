using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileHandler.XML;

namespace FileHandler.MemoryMap
{
    /// <summary>
    /// Builds lookup tables from one deserialized memory-bank database. Items are indexed by
    /// container name plus identifier and by identifier alone. The identifier-only table keeps the
    /// first item seen for each name.
    /// </summary>
    public class MemoryMapper
    {
        private readonly Dictionary<CompositeKey, DataContainerItem> _memoryItems = new Dictionary<CompositeKey, DataContainerItem>(); //All of the dali memory entries
        private readonly Dictionary<string, DataContainerItem> _memoryItemsByFieldName = new Dictionary<string, DataContainerItem>(); //All of the dali memory entries
        private readonly Dictionary<string, DataContainer> _dataContainers = new Dictionary<string, DataContainer>(); //All of the memory banks
        private readonly Dictionary<string, DaliMemoryBank> _dataContainersDefined = new Dictionary<string, DaliMemoryBank>(); //All data containers defined
        private MemoryBankDb _database; //object to hold the memory mappings

        /// <summary>
        /// Compares the exact setting text, so any other spelling or casing gives false.
        /// </summary>
        public bool BigEndian => _database.XmlSettings.SEndianness == "Big Endian";

        /// <summary>
        /// Returns all defined data containers
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, DaliMemoryBank> GetDCDefines()
        {
            return _dataContainersDefined;
        }
        /// <summary>
        /// Returns all data containers
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, DataContainer> GetDataContainers()
        {
            return _dataContainers;
        }
        /// <summary>
        /// Gets all the dali memory entries
        /// </summary>
        /// <returns></returns>
        public Dictionary<CompositeKey, DataContainerItem> GetItems()
        {
            return _memoryItems;
        }

        /// <summary>
        /// Returns memory item
        /// </summary>
        /// <param name="dataContainerName"></param>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public DataContainerItem GetItem(string dataContainerName, string identifier)
        {
            CompositeKey key = new CompositeKey(dataContainerName, identifier);
            // Throws KeyNotFoundException when no item has this pair. Check ItemExists first when
            // absence is expected.
            return _memoryItems[key];
        }

        /// <summary>
        /// Retrieves memory map by the Field Name
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public DataContainerItem GetItem(string fieldName)
        {
            // Throws KeyNotFoundException for an unknown name. Only the first item registered
            // under an identifier is reachable here.
            return _memoryItemsByFieldName[fieldName];
        }

        /// <summary>
        /// Returns memory item at the given data container and address
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="addr"></param>
        /// <returns></returns>
        public DataContainerItem GetItem(int dc, int addr)
        {
            // Linear scan over every item. It returns null when nothing matches, and the first
            // match in enumeration order if several items share the address.
            return _memoryItems.Values.FirstOrDefault(dci => dci.DC == dc && dci.Addr == addr);
        }

        /// <summary>
        /// returns true if the specific item exists
        /// </summary>
        /// <param name="dataContainerName"></param>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public bool ItemExists(string dataContainerName, string identifier)
        {
            return _memoryItems.ContainsKey(new CompositeKey(dataContainerName, identifier));
        }

        /// <summary>
        /// Returns tru if item exists
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public bool ItemExists(string fieldName)
        {
            return _memoryItemsByFieldName.ContainsKey(fieldName);
        }

        /// <summary>
        /// Returns true if an item exists at the given data container and address
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="addr"></param>
        /// <returns></returns>
        public bool ItemExists(int dc, int addr)
        {
            if (_memoryItems == null)
                return false;

            return _memoryItems.Values.Any(dci => dci.DC == dc && dci.Addr == addr);
        }
        /// <summary>
        /// Initializes the mapper from the xml content specified
        /// </summary>
        /// <param name="fileContent"></param>
        public void Initialize(string fileContent)
        {
            string unicodeChar = "\uFEFF"; //utf-8 encoding
            // Leading byte-order-mark characters are stripped so the deserializer starts at the
            // XML itself. SerializeObject output begins with one.
            _database = (MemoryBankDb)XMLHandler.DeserializeObject(fileContent.TrimStart(unicodeChar.ToCharArray()), typeof(MemoryBankDb));
            ImportMapping();
        }
        /// <summary>
        /// Initializes the mapper from an xml file specified
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="isEncrypted"></param>
        public void Initialize(string filePath, bool isEncrypted)
        {
            // A missing file is not an error. The mapper keeps whatever tables it already had.
            if (!File.Exists(filePath))
                return;

            // The key of encrypted memory-bank files is not part of this program's sources.
            _database =  isEncrypted == true ? 
                throw new System.NotSupportedException("Encrypted memory-bank files cannot be read: no key.") : 
                (MemoryBankDb)XMLHandler.Load(filePath, typeof(MemoryBankDb));

            ImportMapping();
        }

        /// <summary>
        /// Imports all mapping information based on the initialized memory bank.
        /// </summary>
        private void ImportMapping()
        {
            // The tables are only ever added to, never cleared. A second import of the same
            // container names throws ArgumentException from Dictionary.Add, and container names
            // must be unique within one file.
            foreach (DaliMemoryBank memoryBank in this._database.PDaliMemoryBankList)
            {
                //Create or update all data containers                    
                _dataContainersDefined.Add(memoryBank.PMainEntry.SName, memoryBank); //This is a direct mapping of the XML definition

                // The container is registered only after all its items are built. Its definition
                // is registered before the items are built.
                DataContainer dc = new DataContainer()
                {
                    Name = memoryBank.PMainEntry.SName,
                    Label = memoryBank.PMainEntry.SLabel,
                    DC = memoryBank.DaliMemoryBankId,
                    DCDescription = memoryBank.PMainEntry.SDescription,
                    DCType = memoryBank.PMainEntry.SType
                };

                // Access is Writable only when the SAccess text contains the name of
                // AccessType.Writable. Any other text, including different casing, gives ReadOnly.
                foreach (DaliMemoryBankEntry memoryBankEntry in memoryBank.PEntryList)
                {
                    //Create the keys
                    var dci = new DataContainerItem()
                    {
                        Identifier = memoryBankEntry.SLongName,
                        AddresName = memoryBankEntry.SName,
                        DC = memoryBank.DaliMemoryBankId,
                        DCName = memoryBank.PMainEntry.SName,
                        Addr = memoryBankEntry.Offset,
                        Size = memoryBankEntry.Size,
                        Count = memoryBankEntry.Count,
                        Type = memoryBankEntry.SType,
                        Access = memoryBankEntry.SAccess.Contains(AccessType.Writable.ToString())
                        ? AccessType.Writable : AccessType.ReadOnly,
                        ConversionFactor = memoryBankEntry.DConversionFactor,
                        ConversionOffset = memoryBankEntry.DConversionOffset,
                        Min = memoryBankEntry.DMin,
                        Max = memoryBankEntry.DMax,
                        Unit = memoryBankEntry.SUnit,
                        Description = memoryBankEntry.SDescription,
                        ValueList = memoryBankEntry.PValueList
                    };

                    //Add only if we don't find the item.
                    //See if we can find the identifier in our memory items
                    if (dc.DCItems.ContainsKey(dci.Identifier))
                    {
                        //We found a duplicate
                        int suffix = 1;
                        // Container-local suffixes start at 1: a second "Min" is stored as "Min1",
                        // a third as "Min2". The item's own Identifier is not changed here.
                        string identifer = dci.Identifier + suffix;
                        while (dc.DCItems.ContainsKey(identifer))
                        {
                            suffix++;
                            identifer = dci.Identifier + suffix;
                        }
                        dc.DCItems.Add(identifer, dci);//add with an increment such "Min" becomes "Min1"
                        dc.HasDuplicates = true; //Mark it as having duplicates
                    }
                    else
                        dc.DCItems.Add(dci.Identifier, dci);

                    //Now check the global list
                    var compositeKey = new CompositeKey(dci.DCName, dci.Identifier);
                    // The global table is checked separately from the container's own dictionary.
                    // The two suffix searches can land on different keys for the same item.
                    var key = dci.Identifier;

                    //We found a duplicate - let's add a specifier
                    if (_memoryItems.ContainsKey(compositeKey))
                    {
                        //We found a duplicate
                        int suffix = 0;
                        // Stops at the first free suffix. Changing Key2 in place is fine because
                        // this key object is not yet stored in the dictionary.
                        while (_memoryItems.ContainsKey(compositeKey))
                        {
                            suffix += 1;
                            key = dci.Identifier + suffix;

                            //Needed to adjust the key.  The "DC Name" part is fixed.  varables are the identifier part.
                            compositeKey.Key2 = key;
                        }
                        // From here on, GetItem and the field-name table see the suffixed
                        // identifier, e.g. "Min1", not the name in the XML.
                        dci.Identifier = key; //Rename this to the suffix that was added.
                    }

                    //Add only if we don't find the item.
                    _memoryItems.Add(compositeKey, dci);

                    // Identifiers repeat across containers, so only the first container's item is
                    // kept under each field name.
                    if (!_memoryItemsByFieldName.ContainsKey(dci.Identifier))
                        _memoryItemsByFieldName.Add(dci.Identifier, dci);
                }
                // Throws ArgumentException if another bank already used this name.
                _dataContainers.Add(dc.Name, dc);
            }
        }
    }
}
