using System;
using System.Collections.Generic;
using System.Text;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using Utility;

namespace FeatureCodedLightInjector
{
    class CodedLightFeatureConversion : IFeatureConversion
    {
        public bool ConversionPossible(FeatureData data, int targetVersion)
        {
            // Returns at the first version at or above the stored data version: data of a listed
            // version converts to its own or a later version, never back; true results also when
            // the stored version exceeds every listed version.
            for(int dataVersionCounter = (int)FeatureCodedLightInjector.VersionNumbers.VERSION_1; dataVersionCounter <= (int)FeatureCodedLightInjector.VersionNumbers.CURRENT_VERSION_NUMBER; dataVersionCounter++)
            {
                if (data.FeatureVersion <= dataVersionCounter)
                {
                    return (targetVersion >= data.FeatureVersion);
                }
            }
            return true;

        }

        public void ConvertData(FeatureData data, int targetVersion, List<string> warnings)
        {
            if (data.FeatureVersion < targetVersion)
            {
                // Only the step from version 0 is handled; downgrades and other upgrades leave the
                // data unchanged.
                if (data.FeatureVersion == 0 && targetVersion > 0)
                {
                    ConvertV0ToV1(data);
                }
            }
        }

        private static void ConvertV0ToV1(FeatureData data)
        {
            data.FeatureVersion = (int)FeatureCodedLightInjector.VersionNumbers.VERSION_1;

            FeatureItemData item = data.ItemData[FeatureSet.CodedLightInjector.CodedLightData];
            string codedLightIdStr = (string)item.FeatureData.Rows[0][FeatureSet.CodedLightInjector.CodedLightData];

            // Characters outside ASCII become '?' bytes.
            byte[] codedLightIdByteArray = Encoding.ASCII.GetBytes(codedLightIdStr);
            // Fixes the identifier at 10 bytes: longer text is cut off, shorter text is padded
            // with zero bytes.
            Array.Resize(ref codedLightIdByteArray, 10);

            item.FeatureData.Rows[0][FeatureSet.CodedLightInjector.CodedLightData] = Conversion.ParseByteArrayToHexString(codedLightIdByteArray);

        }
    }
}
