/*
 * Identifies a DALI device at a short address and fills in the node's name, version and state.
 * ProbeNode first reads one byte at offset 0 of the outdoor identification bank; an Ok result
 * picks the outdoor path, and any other result picks the indoor path. The outdoor path decodes
 * identification and version bytes as text. The indoor path reads family, subfamily, version
 * bytes, four revision characters and an input selector from fixed banks, then maps them to a name
 * through GetDeviceType. Both paths fold read results into one flag, use "Generic Device" when a
 * checked read failed, and always mark the node Configured.
 */
using System.Text;
using DraviRix.DaliInterface;
using NetworkLayout;

namespace DaliCommunicationModule
{
	internal static class DaliDeviceInspector
	{
		/// <summary>
		/// Memory bank 0. Every indoor identification read except the input selector uses it.
		/// </summary>
		private static ushort DALIMB0 = 0x0000;

		/// <summary>
		/// The cast to byte keeps only the low 8 bits of the looked-up value, so a lookup returning
		/// 300 would become offset 44.
		/// </summary>
		private static byte FAMILY_TYPE_ADDRESS = (byte)ConstantLookup.GetIntEntry(106);
		private static byte FAMILY_SUB_TYPE_ADDRESS = (byte)ConstantLookup.GetIntEntry(107);
		private static byte VERSION_MAJOR_ADDRESS = (byte)ConstantLookup.GetIntEntry(105);
		/// <summary>
		/// Entry 10 is also used for OUTDOOR_IDENTIFICATION_MB_LENGTH, so changing that entry moves
		/// the indoor minor-version offset and the outdoor identification length together.
		/// </summary>
		private static byte VERSION_MINOR_ADDRESS = (byte)ConstantLookup.GetIntEntry(10);
		private static byte REVISION_ADDRESS = (byte)ConstantLookup.GetIntEntry(123);

		private static ushort OUTDOOR_IDENTIFICATION_MB = (ushort)ConstantLookup.GetIntEntry(125);
		/// <summary>
		/// The present flag sits at offset 0 of the outdoor bank and the identification text starts
		/// at offset 3.
		/// </summary>
		private static byte OUTDOOR_PRESENT_OFFSET = 0x00;
		private static byte OUTDOOR_IDENTIFICATION_MB_OFFSET = 0x03;
		private static byte OUTDOOR_IDENTIFICATION_MB_LENGTH = (byte)ConstantLookup.GetIntEntry(10);
		private static byte OUTDOOR_VERSION_MB_OFFSET = (byte)ConstantLookup.GetIntEntry(126);
		private static byte OUTDOOR_VERSION_MB_LENGTH = (byte)ConstantLookup.GetIntEntry(12);

		/// <summary>
		/// Only the indoor path reads the input selector, and its read result does not feed the
		/// fallback flag.
		/// </summary>
		private const ushort INPUT_SELECTOR_MB = 0xCFCC;
		private const byte INPUT_SELECTOR_ADDRESS = 0x04;

		// Read secoifications from the device 
		public static void ProbeNode(DeviceNode node, IDaliCommunicationModule comm)
		{
			// The cast throws InvalidCastException unless node.Address is a DaliAddress.
			byte shortAddress = ((DaliAddress)node.Address).Address;

			//Determine if device is an outdoor device or not 
			if(CheckIfOutdoor(shortAddress, comm))
			{
				LoadDeviceConfigOutdoor(node, comm);
			}
			else
			{
				LoadDeviceConfigIndoor(node, comm);
			}
		}

		// Read indoor device configuration
		private static void LoadDeviceConfigIndoor(DeviceNode node, IDaliCommunicationModule comm)
		{
			//Read the reply fom each memory location and verify each reply with Ack
			bool ok = true;
			// Using &= means one failed read keeps ok false, yet every later read still runs.
			byte shortAddress = ((DaliAddress)node.Address).Address;

			CommunicationData data = comm.Read(shortAddress, DALIMB0, FAMILY_TYPE_ADDRESS, 1);
			// Data[0] is taken before Result is checked, so after a failed read the value comes
			// from whatever data that read returned.
			int familyType = data.Data[0];
			ok &= (DaliReturnCode)data.Result == DaliReturnCode.Ok;

			data = comm.Read(shortAddress, DALIMB0, FAMILY_SUB_TYPE_ADDRESS, 1);
			int subFamilyType = data.Data[0];
			ok &= (DaliReturnCode)data.Result == DaliReturnCode.Ok;

			data = comm.Read(shortAddress, DALIMB0, VERSION_MAJOR_ADDRESS, 1);
			string majorNumber = data.Data[0].ToString();
			ok &= (DaliReturnCode)data.Result == DaliReturnCode.Ok;

			data = comm.Read(shortAddress, DALIMB0, VERSION_MINOR_ADDRESS, 1);
			string minorNumber = data.Data[0].ToString();
			ok &= (DaliReturnCode)data.Result == DaliReturnCode.Ok;

			// Four bytes are each cast to a char, so bytes 65, 48, 48, 49 become "A001".
			data = comm.Read(shortAddress, DALIMB0, REVISION_ADDRESS, 4);
			string revNumber = string.Empty;
			revNumber += ((char)data.Data[0]).ToString();
			revNumber += ((char)data.Data[1]).ToString();
			revNumber += ((char)data.Data[2]).ToString();
			revNumber += ((char)data.Data[3]).ToString();
			ok &= (DaliReturnCode)data.Result == DaliReturnCode.Ok;

			CommunicationData inputSelector = comm.Read(shortAddress, INPUT_SELECTOR_MB, INPUT_SELECTOR_ADDRESS, 1);
			int inputSelectorValue = inputSelector.Data[0];

			// With major 2, minor 5 and revision "A001", this gives "2.5.A001". That string must
			// equal a resource string exactly to select a firmware-specific name, while
			// node.Version keeps only "2.5".
			string firmware = majorNumber + "." + minorNumber + "." + revNumber;

			string nodeName = GetDeviceType(familyType, subFamilyType, firmware, inputSelectorValue);

			node.Name = nodeName;
			node.Version = majorNumber + "." + minorNumber;
			((DaliNodeInfo)node.NodeInfo).FamilyType = familyType;
			((DaliNodeInfo)node.NodeInfo).SubFamilyType = subFamilyType;

			// The family types have already been stored, so they stay on the node even when the
			// name falls back.
			if(!ok)
			{
				node.Name = "Generic Device";
			}
			// The state is set to Configured whether or not the reads succeeded.
			node.State = NetworkState.Configured;
		}

		// Read outdoordevice configuration
		private static void LoadDeviceConfigOutdoor(DeviceNode node, IDaliCommunicationModule comm)
		{
			bool ok = true;
			byte shortAddress = ((DaliAddress)node.Address).Address;
			CommunicationData getIdentification = comm.Read(
			  shortAddress,
			  OUTDOOR_IDENTIFICATION_MB,
			  OUTDOOR_IDENTIFICATION_MB_OFFSET,
			  OUTDOOR_IDENTIFICATION_MB_LENGTH);
			// The bytes are decoded with Encoding.Default, and every occurrence of resource string
			// 12513 is then removed from the text.
			string identificationString = Encoding.Default.GetString(getIdentification.Data).Replace(ResourceLoader.GetString(12513), string.Empty);

			identificationString = OutdoorCorrectDeviceTypeString(identificationString);

			// The corrected identification is appended to the prefix from resource 12535.
			string nodeName = ResourceLoader.GetString(12535) + identificationString;
			// The result is checked only after the name has been built, so a failed read still
			// produces a name here, which the fallback then overwrites.
			ok &= (DaliReturnCode)getIdentification.Result == DaliReturnCode.Ok;

			CommunicationData getVersion = comm.Read(
			  shortAddress,
			  OUTDOOR_IDENTIFICATION_MB,
			  OUTDOOR_VERSION_MB_OFFSET,
			  OUTDOOR_VERSION_MB_LENGTH);
			// The version bytes become node.Version exactly as decoded, with no removal or
			// correction.
			string version = Encoding.Default.GetString(getVersion.Data);
			ok &= (DaliReturnCode)getVersion.Result == DaliReturnCode.Ok;

			node.Name = nodeName;
			node.Version = version;

			if(!ok)
			{
				node.Name = "Generic Device";
			}
			node.State = NetworkState.Configured;
		}


		// Check if the device is an outdoor or an indoor device
		private static bool CheckIfOutdoor(byte shortAddress, IDaliCommunicationModule comm)
		{
			CommunicationData checkForPresentFlag = comm.Read(
			shortAddress,
			OUTDOOR_IDENTIFICATION_MB,
			OUTDOOR_PRESENT_OFFSET,
			1);

			// Only the result code decides the path, not the value of the flag byte, so a device
			// that does not answer counts as indoor.
			if((DaliReturnCode)checkForPresentFlag.Result == DaliReturnCode.Ok)
				return true;
			else
				return false;
		}

		// Set name of device in list of devices.
		private static string GetDeviceType(int familyType, int subFamilyType, string version, int inputSelect)
		{
			// Try to figure out which device the found node is.
			string nodeName = "Generic Device";

			// Family 1 is named by subfamily. Family 0 uses a fixed name for subfamily 1 and a
			// firmware lookup for subfamily 2. Every other combination stays "Generic Device".
			if(familyType == 1)
			{
				nodeName = IndoorSubFamilyType(subFamilyType);
			}
			else if(familyType == 0)
			{
				if(subFamilyType == 1)
				{
					nodeName = ResourceLoader.GetString(12515);
				}
				else if(subFamilyType == 2)
				{
					nodeName = IndoorCorrectDeviceFirmwareVersion(version, inputSelect);
				}
			}
			return nodeName;
		}

		//Indor device type
		private static string IndoorSubFamilyType(int subFamilyType)
		{
			string s = string.Empty;
			switch(subFamilyType)
			{
				case 0x03:
					s = ResourceLoader.GetString(12301);
					break;
				case 0x04:
					s = ResourceLoader.GetString(12351);
					break;
				case 0x05:
					s = ResourceLoader.GetString(12329);
					break;

				default:
					// Case labels must be constants, so the looked-up subfamily is compared in the
					// default branch. If it equals 3, 4 or 5, the earlier cases take it first.
					if(subFamilyType == ConstantLookup.GetIntEntry(12))
					{
						s = ResourceLoader.GetString(12404);
					}
					else
					{
						s = "Generic Device";
					}
					break;
			}
			return s;
		}

		//Indoor device version
		private static string IndoorCorrectDeviceFirmwareVersion(string version, int inputSelect)
		{
			string result = string.Empty;
			// This value is looked up again on every call.
			int specialInputSelect = ConstantLookup.GetIntEntry(25);

			// The comparisons are exact and case-sensitive string equality, and the first matching
			// branch wins. A version string that appears in two groups therefore gets the earlier
			// group's name.
			if((version == ResourceLoader.GetString(13204))
			   || (version == ResourceLoader.GetString(13213))
			   || (version == ResourceLoader.GetString(13190))
			   || (version == ResourceLoader.GetString(13192))
			   || (version == ResourceLoader.GetString(13234)))
			{
				result = ResourceLoader.GetString(13220);
			}
			else if((version == ResourceLoader.GetString(13255))
					|| (version == ResourceLoader.GetString(13256)))
			{
				result = ResourceLoader.GetString(13297);
			}
			else if((version == ResourceLoader.GetString(13292))
					|| (version == ResourceLoader.GetString(13078)))
			{
				result = ResourceLoader.GetString(13080);
			}
			else if((version == ResourceLoader.GetString(13067))
					|| (version == ResourceLoader.GetString(13117)))
			{
				result = ResourceLoader.GetString(13095);
			}
			else if((version == ResourceLoader.GetString(13138))
					|| (version == ResourceLoader.GetString(13124)))
			{
				result = ResourceLoader.GetString(13134);
			}
			else if(version == ResourceLoader.GetString(13177))
			{
				// Three versions depend on the input selector: the special value selects a
				// distinct name, and any other value gives the same name as the group that
				// follows.
				if(inputSelect == specialInputSelect)
				{
					result = ResourceLoader.GetString(13154);
				}
				else
				{
					result = ResourceLoader.GetString(12936);
				}
			}
			else if((version == ResourceLoader.GetString(12971))
					|| (version == ResourceLoader.GetString(13021)))
			{
				result = ResourceLoader.GetString(12936);
			}
			else if(version == ResourceLoader.GetString(12999))
			{
				if(inputSelect == specialInputSelect)
				{
					result = ResourceLoader.GetString(13000);
				}
				else
				{
					result = ResourceLoader.GetString(12823);
				}
			}
			else if((version == ResourceLoader.GetString(12851))
					|| (version == ResourceLoader.GetString(12837))
					|| (version == ResourceLoader.GetString(12847)))
			{
				result = ResourceLoader.GetString(12823);
			}
			else if(version == ResourceLoader.GetString(12881))
			{
				result = ResourceLoader.GetString(12890);
			}
			else if(version == ResourceLoader.GetString(12922))
			{
				if(inputSelect == specialInputSelect)
				{
					result = ResourceLoader.GetString(12899);
				}
				else
				{
					result = ResourceLoader.GetString(13705);
				}
			}
			else if((version == ResourceLoader.GetString(13781))
					|| (version == ResourceLoader.GetString(13791))
					|| (version == ResourceLoader.GetString(13761)))
			{
				result = ResourceLoader.GetString(13705);
			}
			else if(version == ResourceLoader.GetString(13771))
			{
				result = ResourceLoader.GetString(13820);
			}
			else if((version == ResourceLoader.GetString(13594))
					|| (version == ResourceLoader.GetString(13571))
					|| (version == ResourceLoader.GetString(13620))
					|| (version == ResourceLoader.GetString(13629))
					|| (version == ResourceLoader.GetString(13606))
					|| (version == ResourceLoader.GetString(13615))
					|| (version == ResourceLoader.GetString(13649))
					|| (version == ResourceLoader.GetString(13659))
					|| (version == ResourceLoader.GetString(13645)))
			{
				result = ResourceLoader.GetString(13687);
			}
			else
			{
				// Any firmware string with no match, including one built from failed reads, ends
				// up here.
				result = "Generic Device";
			}

			return result;
		}

		//Outdoor device type
		private static string OutdoorCorrectDeviceTypeString(string input)
		{
			// The table is rebuilt on every call. If two keys resolved to the same string, the
			// initializer's Add would throw ArgumentException.
			var replacements = new System.Collections.Generic.Dictionary<string, string>
			{
				{ ResourceLoader.GetString(13317), ResourceLoader.GetString(13325) },
				{ ResourceLoader.GetString(13363), ResourceLoader.GetString(13368) },
				{ ResourceLoader.GetString(13470), ResourceLoader.GetString(13446) },
				{ ResourceLoader.GetString(13345), ResourceLoader.GetString(13359) },
				{ ResourceLoader.GetString(13530), ResourceLoader.GetString(13506) },
				{ ResourceLoader.GetString(13546), ResourceLoader.GetString(13329) },
				{ ResourceLoader.GetString(13483), ResourceLoader.GetString(13521) },
				{ ResourceLoader.GetString(13460), ResourceLoader.GetString(13457) },
				{ ResourceLoader.GetString(13552), ResourceLoader.GetString(13560) },
				{ ResourceLoader.GetString(13495), ResourceLoader.GetString(13503) }
			};

			// The replacements run one after another on the updated text, so a later key can match
			// text that an earlier replacement inserted.
			foreach(var pair in replacements)
			{
				// String.Replace here is ordinal and case-sensitive, and it replaces every
				// occurrence of the key.
				input = input.Replace(pair.Key, pair.Value);
			}
			return input;
		}
	}
}
