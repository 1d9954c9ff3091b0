/*
 * Supplies display names for the data length choices, keyed by the byte value of each
 * CodedLightInjectorViewModel_DataLengthItems member.
 */
using System.Collections.Generic;

namespace FeatureCodedLightInjector
{
   public static class CodedLightInjectorViewModelDefaults
   {
      public static Dictionary<byte, string> DataLength
      {
         get
         {
            // Each read builds a new dictionary, so a caller that changes the result does not
            // affect other callers.
            return new Dictionary<byte, string>
            {
               { (byte)CodedLightInjectorViewModel_DataLengthItems.Byte, "Byte" },
               { (byte)CodedLightInjectorViewModel_DataLengthItems.TwoBytes, "TwoBytes" },
               { (byte)CodedLightInjectorViewModel_DataLengthItems.FiveBytes, "FiveBytes" },
               { (byte) CodedLightInjectorViewModel_DataLengthItems.SixBytes, "SixBytes"},
               { (byte)CodedLightInjectorViewModel_DataLengthItems.ThreeBytes, "ThreeBytes" }
            };
         }
      }
   }
}
