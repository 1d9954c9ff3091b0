/*
 * Pairs a byte payload with a CommunicationResult and gives value equality: two instances are
 * equal when their Data arrays match element by element and their results are equal.
 */
using System;
using System.Linq;
using IOLab.DaliBuster2Driver;
using IOLab.DaliBuster2;

namespace DaliCommunicationModule
{
    public class CommunicationData
    {
        public byte[] Data { get; set; } = { 0x00 };

        public CommunicationResult Result { get; set; }
        public override int GetHashCode()
        {
            // Every instance returns the same hash, so hashing stays consistent with the
            // content-based Equals.
            return 1;
        }

        public override bool Equals(Object obj)
        {
            CommunicationData EditedObject = obj as CommunicationData;
            if (EditedObject == null)
            {
                return false;
            }
            // A null Data on either side makes the objects unequal, even when both are null.
            return Data != null && EditedObject.Data != null && Data.SequenceEqual(EditedObject.Data)
                && Result.Equals(EditedObject.Result);
        }
    }

}
