/*
 * Reads four one-byte values from a device node through the communication module and writes the
 * family type, subtype, name and version back onto that node. Every read's result is folded into
 * one success flag. If any read failed, the name is overwritten and the node is marked offline.
 */
using System;
using System.Text;
using DatabaseHandler;
using NetworkLayout;

namespace DaliCommunicationModule
{
    static class DaliNodeInfoReader
    {
        private const ushort DALIMB0 = 0;

        private const byte DEVICE_TYPE_ADDRESS = 23;

        private const byte DEVICE_FAMILY_TYPE_ADDRESS = 25;

        private const byte DEVICE_FAMILY_SUBTYPE_ADDRESS = 26;

        private const byte VERSION_MAJOR_ADDRESS = 9;

        private const byte VERSION_MINOR_ADDRESS = 10;

        public static void ReadNodeInfo(NetworkLayout.DeviceNode node, DaliCommunicationModule.IDaliCommunicationModule comm)
        {
            
            byte address;
            int deviceFamilyType = -1;
            int deviceFamilySubType = -1;

            byte majorVersion = 0;
            byte minorVersion = 0;
            CommunicationData data;
            bool communicationWellDone = true;

            // The cast assumes the node's address is a DaliAddress; any other address type throws
            // here.
            address = ((NetworkLayout.DaliAddress)node.Address).Address;
            

            //Read Device Family type
            data = comm.Read(address, 0, DEVICE_FAMILY_TYPE_ADDRESS, 1);

            // The byte is stored before the result is checked, so a failed read still writes
            // whatever Data[0] holds.
            deviceFamilyType = data.Data[0];

            // The &= keeps the flag false once any read fails, but the remaining reads still run.
            communicationWellDone &= data.Result == CommunicationResult.Success;

            //Read Device Family subtype
            data = comm.Read(address, 0, DEVICE_FAMILY_SUBTYPE_ADDRESS, 1);

            deviceFamilySubType = data.Data[0];

            communicationWellDone &= data.Result == CommunicationResult.Success;

            //Read major version
            data = comm.Read(address, 0, VERSION_MAJOR_ADDRESS, 1);

            majorVersion = data.Data[0];

            communicationWellDone &= data.Result == CommunicationResult.Success;

            //Read minor version
            data = comm.Read(address, 0, VERSION_MINOR_ADDRESS, 1);

            minorVersion = data.Data[0];

            communicationWellDone &= data.Result == CommunicationResult.Success;

            ((NodeInfo)((DaliNodeInfo)node.NodeInfo)).FamilyType = deviceFamilyType;
            ((DaliNodeInfo)node.NodeInfo).SubFamilyType = deviceFamilySubType;

            // Only family 10 with subtype 10 gets resource 12020; for example, 10 with subtype 11
            // falls through to 12010.
            if (deviceFamilyType == 10 && deviceFamilySubType == 10)
            {
                node.Name = ResourceLoader.GetString(12020);
            }
            else
            {
                node.Name = ResourceLoader.GetString(12010);
            }

            // Major 2 and minor 5 give "2", then the separator resource, then "5".
            node.Version = $"{(int)majorVersion}{ResourceLoader.GetString(11777)}{(int)minorVersion}";
            // This check comes after the name assignment so it can override it.
            if (!communicationWellDone)
            {
                node.Name = ResourceLoader.GetString(11779);
                node.State = NetworkState.Offline; 
            }

        }
    }
}
