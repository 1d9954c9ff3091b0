/*
 * Looks up which control interfaces a device supports. The key is the device name joined to its
 * version by Constants.Divider. It is tested against nine device lists in a fixed order, and the
 * first list containing it selects one comma-separated interface string. That string is split and
 * trimmed into the returned list. A key found in no list gives an empty list rather than null.
 */
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;
using System;
using System.Collections.Generic;
using System.Linq;

    static class InterfaceDeviceLookup
    {
        /// <summary>
        /// Example: if the key equals DeviceNames.EldoArcMDimS60, only the eighth list matches, so
        /// INTERFACE_8 is chosen and the result is Dynadimmer, DALI, AmpDim in that order.
        /// </summary>
        internal static List<string> GetInterfaceNames (FeatureGenerics.DataHandler.DeviceInfo deviceInfo)
        {
            var interfacesList = new List<string>();
            // List<string>.Contains compares with the default string equality, which is
            // case-sensitive, so name and version must match the list entries exactly.
            var currentDeviceName = deviceInfo.DeviceName + Constants.Divider + deviceInfo.DeviceVersion;
            var interfacesString = string.Empty;

            // The else-if chain stops at the first hit, so a key placed in two lists would only
            // get the interfaces of the lower-numbered one.
            if (_interface1Devices.Contains(currentDeviceName))
                interfacesString = INTERFACE_1;
            else if (_interface2Devices.Contains(currentDeviceName))
                interfacesString = INTERFACE_2;
            else if (_interface3Devices.Contains(currentDeviceName))
                interfacesString = INTERFACE_3;
            else if (_interface4Devices.Contains(currentDeviceName))
                interfacesString = INTERFACE_4;
            else if (_interface5Devices.Contains(currentDeviceName))
                interfacesString = INTERFACE_5;
            else if (_interface6Devices.Contains(currentDeviceName))
                interfacesString = INTERFACE_6;
			else if (_interface7Devices.Contains(currentDeviceName))
				interfacesString = INTERFACE_7;
			else if (_interface8Devices.Contains(currentDeviceName))
				interfacesString = INTERFACE_8;
            else if (_interface9Devices.Contains(currentDeviceName))
                interfacesString = INTERFACE_9;

            // The empty check skips splitting when nothing matched. Trim keeps spaces after commas
            // out of the names, and the order in the constant becomes the order of the returned
            // list.
            if (!string.IsNullOrEmpty(interfacesString))
                foreach (var s in interfacesString.Split(',').ToList())
                    interfacesList.Add(s.Trim());

            return interfacesList;
        }

        /// <summary>
        /// Each list below pairs with the INTERFACE constant of the same number; here the ActiLume
        /// and ActiLug modes for DALI and Casambi variants share DALI and TouchAndDim.
        /// </summary>
        private static readonly List<string> _interface1Devices = new List<string>()
        {
            DeviceNames.ActiLumeModeDaliZentevikPc,
            DeviceNames.ActiLumeModeDaliZentevikPwm,
            DeviceNames.ActiLumeModeDaliTridonicPc,
            DeviceNames.ActiLumeModeDaliTridonicPwm,
            DeviceNames.ActiLumeModeDaliZumtoblPc,
            DeviceNames.ActiLumeModeDaliZumtoblPwm,
			DeviceNames.ActiLumeModeCasambiPc,
			DeviceNames.ActiLumeModeCasambiPwm,
			DeviceNames.ActiLugModeDaliZentevikPc,
            DeviceNames.ActiLugModeDaliZentevikPwm,
            DeviceNames.ActiLugModeDaliTridonicPc,
            DeviceNames.ActiLugModeDaliTridonicPwm,
            DeviceNames.ActiLugModeDaliZumtoblPc,
            DeviceNames.ActiLugModeDaliZumtoblPwm,
            DeviceNames.ActiLugModeCasambiPc,
			DeviceNames.ActiLugModeCasambiPwm
        };

        private static readonly List<string> _interface2Devices = new List<string>()
        {
			DeviceNames.SpdAnyWithOvolAlgo,
			DeviceNames.SpdAnyWithoutOvolAlgo,
			DeviceNames.EldoLC5S40P120,
            DeviceNames.EldoLCDA30S170V280100240,
            DeviceNames.EldoLspD30S170P350,
            DeviceNames.EldoLspDA1S40P350,
            DeviceNames.EldoLspDA1S100P100,
            DeviceNames.EldoLspDC1S25P100,
            DeviceNames.TridonicSnapInLcMD12V,
			DeviceNames.TridonicSnapInLcI113V300,
            DeviceNames.TridonicSnapInLcPDC1S220V350
        };

       private static readonly List<string> _interface3Devices = new List<string>()
       {
            DeviceNames.DynadimmerEldoLspCM27S530,
            DeviceNames.DynadimmerEldoLspCM33S530,
            DeviceNames.DynadimmerEldoLspCM55S530,
            DeviceNames.DynadimmerEldoLspCM73S530
        };

       /// <summary>
       /// The two ActiLume Dynadimmer modes get Dynadimmer plus MinDimLevel1To10V.
       /// </summary>
       private static readonly List<string> _interface4Devices = new List<string>()
       {
            DeviceNames.ActiLumeModeDynadimmerPc,
            DeviceNames.ActiLumeModeDynadimmerPwm
        };

       /// <summary>
       /// These two Wieland entries are the only ones that get CodedMains, together with four other
       /// interfaces.
       /// </summary>
       private static readonly List<string> _interface5Devices = new List<string>()
       {
            DeviceNames.WielandGstcCC8DSRClass1,
            DeviceNames.WielandGstcCC8DSRClass2
       };

       private static readonly List<string> _interface6Devices = new List<string>()
       {
            DeviceNames.EldoLspDAlphaS40P350,
            DeviceNames.EldoLspDAlphaS100P100,
            DeviceNames.EldoLspDAlphaS100P175,
            DeviceNames.EldoLspDAlphaOcto,
            DeviceNames.ActiLumeModeDaliAmpDimPc,
            DeviceNames.ActiLumeModeDaliAmpDimPwm,
            DeviceNames.ActiLugModeDaliAmpDimPc,
            DeviceNames.ActiLugModeDaliAmpDimPwm
       };

       private static readonly List<string> _interface7Devices = new List<string>()
       {
            DeviceNames.WielandGexiaLC33S530,
            DeviceNames.WielandGexiaLC55S530P150,
            DeviceNames.WielandGexiaLF33S530,
            DeviceNames.WielandGexiaLF55S530
       };

       private static readonly List<string> _interface8Devices = new List<string>()
       {
            DeviceNames.EldoArcMDimS60
       };


       /// <summary>
       /// These entries receive the same four interfaces as the sixth list, but in a different
       /// order, since the result keeps the order of the constant.
       /// </summary>
       private static readonly List<string> _interface9Devices = new List<string>()
       {
			DeviceNames.ZentevikOptiDrive15068,
			DeviceNames.ZentevikOptiDrive15129,
			DeviceNames.ZentevikOptiDrive15094
		};

		/// <summary>
		/// Comma-separated interface names, one string per device list; the text between commas is
		/// what callers receive.
		/// </summary>
		private const string INTERFACE_1 = "DALI,TouchAndDim";
        private const string INTERFACE_2 = "DALI";
        private const string INTERFACE_3 = "Dynadimmer";
        private const string INTERFACE_4 = "Dynadimmer,MinDimLevel1To10V";
        private const string INTERFACE_5 = "AmpDim,Dynadimmer,CodedMains,Lineswitch,DALI";
        private const string INTERFACE_6 = "Dynadimmer,DALI,Lineswitch,AmpDim";
        private const string INTERFACE_7 = "DALI,Dynadimmer,AmpDim,MinDimLevel1To10V";
        private const string INTERFACE_8 = "Dynadimmer,DALI,AmpDim";
        private const string INTERFACE_9 = "DALI,Dynadimmer,AmpDim,Lineswitch";
    }
