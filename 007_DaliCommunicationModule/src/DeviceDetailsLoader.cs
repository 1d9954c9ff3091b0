/*
 * Reads a DALI node's family, subtype and firmware version through the communication module,
 * builds a display name and a "vX.Y" version string, and stores these and the family values on the
 * node. ReadNodeDetails issues three reads in a fixed order and folds the success of each into one
 * flag. GetDeviceName picks the name from family, subtype and version. If any read failed, the
 * name is replaced and the node is marked not present once the other fields are written.
 */
using System;
using DaliCommunicationModule;
using NetworkLayout;

internal static class DeviceDetailsLoader
{
    private const ushort DALIMB0 = 0x0000;
    private const byte FAMILY_TYPE_ADDRESS = 25;
    private const byte FAMILY_SUBTYPE_ADDRESS = 26;
    private const byte VERSION_ADDRESS = 29;
	
    internal static void ReadNodeDetails(DeviceNode node, IDaliCommunicationModule comm)
    {
        // The cast assumes node.Address is a DaliAddress, and its one-byte address is used for
        // every read.
        byte address = ((DaliAddress)node.Address).Address;
        bool response = true;
        CommunicationData data;

        int version = 0;
        int subFamilyType = 0;
        string nodeName = "", nodeVersion = "";
        // Registers 107 and 108 give family and subtype; the later 4-byte read from 107 takes
        // major from Data[2] (register 109) and minor from Data[3] (register 110).
        data = comm.Read(address, DALIMB0, 107, 1);
        response = response & (data.Result == CommunicationResult.Success);
        version = data.Data[0];
        data = comm.Read(address, DALIMB0, 108, 1);
        response = response & (data.Result == CommunicationResult.Success);
        subFamilyType = data.Data[0];
        data = comm.Read(address, DALIMB0, 107, 4);
        response = response && (data.Result == CommunicationResult.Success);
        // For example, Data[2] = 2 and Data[3] = 5 give "v2.5".
        nodeVersion = $"v{data.Data[2]}.{data.Data[3]}"; 

        nodeName = GetDeviceName(version, subFamilyType, (int)data.Data[2], (int)data.Data[3]);

        node.Name = nodeName;
        node.Version = nodeVersion;
        ((DaliNodeInfo)node.NodeInfo).FamilyType = version;
        ((DaliNodeInfo)node.NodeInfo).SubFamilyType = subFamilyType;
        // This check runs after all fields are set, so on failure FamilyType, SubFamilyType and
        // Version keep the values read and only Name and State are overwritten.
        if (!response)
        {
            node.Name = "Non presente";
            node.State = NetworkState.NOT_PRESENT;
        }
    }
    /// <summary>
    /// Checks run in order, so family 1 with subtype 3 wins first. For example, family 1, subtype 1
    /// at version 2.0 skips "DALI HIGH" and returns "DALI High OLD". Family 0, or any other pair,
    /// gets the not-present label.
    /// </summary>
    private static string GetDeviceName(int familyType, int subFamilyType, int versionMaj, int versionMin)
    {
        if (familyType == 1 && subFamilyType == 3)
            return "DALI Tunable White";
        // "DALI HIGH" needs version 2.1 or later, so 2.0 and 1.x fall through to
        // "DALI High OLD".
        if (
            (familyType != 0 && subFamilyType == 1) 
            && 
            (versionMaj > 2 || (versionMaj == 2 && versionMin > 0)))
            return "DALI HIGH";
        if ((familyType != 0 && subFamilyType == 1))
            return "DALI High OLD";
        return "Non presente";
    }
}
