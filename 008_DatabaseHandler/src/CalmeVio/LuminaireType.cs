/*
 * Obsolete data-contract models for a luminaire type and a collection of them with item counts.
 * The collection fixes its serialized order as total count, last index, then the list. Only Name
 * and Version reach the database, stored from IdLuminaire12Nc and LuminaireVersion.
 */
namespace DatabaseHandler.CalmeVio
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    [Obsolete]
    public class LuminaireType
    {
        [DataMember]
        [Obsolete]
        public string ConfigDateTime { get; set; }

        /// <summary>
        /// Serialized as IdLuminaire12NC, a spelling that differs in case from the property, so
        /// serialized data keeps that name.
        /// </summary>
        [DataMember(Name = "IdLuminaire12NC")]
        [Obsolete]
        public string IdLuminaire12Nc { get; set; }

        [DataMember]
        [Obsolete]
        public string DeviceName { get; set; }

        [DataMember]
        [Obsolete]
        public string LuminaireVersion { get; set; }

        [DataMember]
        [Obsolete]
        public int MinLumenOutput { get; set; }

        [DataMember]
        [Obsolete]
        public int MaxLumenOutput { get; set; }

        [DataMember]
        [Obsolete]
        public int NominalPower { get; set; }

        /// <summary>
        /// As above, the serialized name stays "NominalLANRALIN".
        /// </summary>
        [DataMember(Name = "NominalLANRALIN")]
        [Obsolete]
        public int NominalLanralin { get; set; }

        [DataMember]
        [Obsolete]
        public object ImageId { get; set; }

        [DataMember]
        [Obsolete]
        public List<List<int>> CorrectionTable { get; set; }

        /// <summary>
        /// Has no DataMember, so it is never serialized. It is filled only from the database
        /// timestamp in GetLuminaireTypes.
        /// </summary>
        public DateTime CreateDate { get; set; }
    }

    [DataContract]
    [Obsolete]
    public class LuminaireTypesCollection
    {
        [DataMember(Order = 1)]
        [Obsolete]
        public int TotalItems { get; set; }

        [DataMember(Order = 2)]
        [Obsolete]
        public int LastItemIndex { get; set; }

        [DataMember(Order = 3)]
        [Obsolete]
        public List<LuminaireType> LuminaireTypes { get; set; }
    }
}
