/*
 * Fills in a DALI node's name, version and family values, reading each of registers 107 to 110 as
 * its own single byte. The version is formatted "major.minor" with no prefix. The name comes only
 * from fixed family and subtype pairs, not from the version. A single flag gathers the success of
 * all reads, and a failure afterwards marks the node not present.
 */
using System;
using DaliCommunicationModule;
using NetworkLayout;

internal static class DeviceInfoLoader
{
    private const ushort DALIMB0 = 0x0000;
    private const byte FAMILY_TYPE_ADDRESS = 25;
    private const byte FAMILY_SUBTYPE_ADDRESS = 26;
    private const byte VERSION_MAJOR_ADDRESS = 9;
    private const byte VERSION_MINOR_ADDRESS = 10;
    internal static void ReadNodeInfo(DeviceNode node, IDaliCommunicationModule comm)
    {
        // As in the other loader, this assumes node.Address is a DaliAddress.
        byte address = ((DaliAddress)node.Address).Address;
        bool response = true;
        CommunicationData data;
		int version = 0;
        int subFamilyType = 0;
		int versionMaj = 0, versionMin = 0;
		string nodeName = "", nodeVersion = "";
        // Registers 107, 108, 109 and 110 are read in that order to give family, subtype, major
        // and minor, each from Data[0] of its own reply.
        data = comm.Read(address, DALIMB0, 107, 1);
        response = response & (data.Result == CommunicationResult.Success);
        version = data.Data[0];
        data = comm.Read(address, DALIMB0, 108, 1);
        response = response & (data.Result == CommunicationResult.Success);
        subFamilyType = data.Data[0];
        data = comm.Read(address, DALIMB0, 109, 1);
        response = response && (data.Result == CommunicationResult.Success);
		versionMaj = data.Data[0];
        data = comm.Read(address, DALIMB0, 110, 1);
        response = response & (data.Result == CommunicationResult.Success);
        versionMin = data.Data[0];
        nodeName = GetDeviceName(version, subFamilyType);
		// For example, major 3 and minor 1 give "3.1". ReadNodeDetails would produce "v3.1".
		nodeVersion = $"{versionMaj}.{versionMin}";
		 
		node.Name = nodeName;
		node.Version = nodeVersion;
        ((DaliNodeInfo)node.NodeInfo).FamilyType = version;
        ((DaliNodeInfo)node.NodeInfo).SubFamilyType = subFamilyType;
        // Name and State are overwritten only after the values read have already been stored on
        // the node.
        if (!response)
        {
            node.Name = "Non presente";
            node.State = NetworkState.NOT_PRESENT;
        }
    }
    /// <summary>
    /// Only exact pairs match, and family 0 is a valid family here. For example, 0 and 1 give "DALI
    /// High", while a pair not listed, such as 1 and 3, returns the label also used for unreachable
    /// nodes.
    /// </summary>
    private static string GetDeviceName(int familyType, int subFamilyType)
    {
		if (familyType == 0 && subFamilyType == 0)
		    return "Velmora Main";
		if (familyType == 0 && subFamilyType == 1)
		    return "DALI High";
		if(familyType == 0 && subFamilyType == 3)
		    return "DALI Tunable White";
		if(familyType == 0 && subFamilyType == 11)
		    return "DALI Colori";
		if(familyType == 0 && subFamilyType == 4)
		    return "Solo DALI";
		if(familyType == 3 && subFamilyType == 13)
		    return "LTW Driver";
		if(familyType == 3 && subFamilyType == 12)
		    return "DALI Sensor";
		if(familyType == 4 && subFamilyType == 104)
		    return "Corvane THD";
	    return "Non presente";
    }
}
