/*
 * Supplies lookup tables that pair integer values with display strings, one for group size and one
 * for the disabled state.
 */
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureDriverAddressing;
using System.Collections.Generic;

namespace FeatureDriverAddressing
{
    public static class DriverAddressingViewModelDefaults
    {
        /// <summary>
        /// This is expression-bodied, so each access builds a new dictionary; callers can change
        /// one copy without affecting the next, and two equal keys would throw ArgumentException on
        /// access.
        /// </summary>
        public static Dictionary<int, string> GroupSize => new Dictionary<int, string>
        {
            { 2, StringLookup.ch(12642) },
            { ConstantProvider.ck(12), StringLookup.ch(12644) },
            { ConstantProvider.ck(4), StringLookup.ch(12646) },
            { ConstantProvider.ck(13), StringLookup.ch(12648) },
            { ConstantProvider.ck(14), StringLookup.ch(12650) },
            { ConstantProvider.ck(15), StringLookup.ch(12652) },
            { ConstantProvider.ck(5), StringLookup.ch(12654) }
        };
        public static Dictionary<int, string> DisabledDefaults => new Dictionary<int, string>
        {
            { 0, StringLookup.ch(12624) },
        };
    }
}
