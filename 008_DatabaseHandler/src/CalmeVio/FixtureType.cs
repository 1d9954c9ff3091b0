/*
 * Data-contract model of one fixture type, serialized under the property names as they stand.
 * CloudDatabaseHandler stores and restores every member except FixtureTypeId and DeviceTypes.
 * Neither is written to the FixtureType table, and both come back unset from GetFixtureTypes.
 */
namespace DatabaseHandler.CalmeVio {
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class FixtureType {
        [DataMember]
        public string FixtureTypeId { get; set; }

        [DataMember]
        public string CommercialName { get; set; }

        [DataMember]
        public int MinLumenOutput { get; set; }

        [DataMember]
        public int MaxLumenOutput { get; set; }

        [DataMember]
        public int NominalPower { get; set; }

        [DataMember]
        public int NominalLanralin { get; set; }

        [DataMember]
        public int Variant { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public string OemCustomData1 { get; set; }

        [DataMember]
        public string OemCustomData2 { get; set; }

        [DataMember]
        public string OemCustomData3 { get; set; }

        [DataMember]
        public string Uid12Nc { get; set; }

        [DataMember]
        public List<string> DeviceTypes { get; set; }
    }
}
