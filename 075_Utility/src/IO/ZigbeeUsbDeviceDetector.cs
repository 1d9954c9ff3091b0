/*
 * Keeps a shared list of connected USB devices that match one vendor and product id pair, and maps
 * those devices to serial COM ports through WMI Win32_PnPEntity queries. The base class's
 * notification hooks call the overrides here: an arrival builds a ZigbeeUsbDevice, adds it under a
 * Monitor lock and fills its ComPorts later on the thread pool, while a removal drops the entry by
 * serial number. COM port names come from the AssociatedBaseBoardDevice property of each matching
 * PnP entity. Every access to the list is guarded by locking the list object itself.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using System.Linq;
using System.Management;
using System.Threading;

using LibUsbDotNet;
using LibUsbDotNet.DeviceNotify;
using LibUsbDotNet.DeviceNotify.Info;

#endregion

namespace Utility.IO
	{
	public class ZigbeeUsbDeviceDetector : UsbDeviceDetector, IZigbeeUsbDeviceDetector
		{
		public	ZigbeeUsbDeviceDetector(ushort vendorId, ushort productId) : base(vendorId, productId) { }

		public bool IsComportInUseByUsbDevices(string comPort)
			{
			ThrowArgumentExceptionOnNull(nameof(comPort), comPort);

			// The list is read once into a local so that Enter and Exit work on the same object
			// even if the property later returns another instance.
			var connectedUsbDevices = ListOfConnectedUsbDevices;

			try
				{
				Monitor.Enter(connectedUsbDevices);

				// Checks the cached ComPorts of each tracked device rather than querying WMI, so a
				// port is only found once the background lookup has filled that device's ports.
				if(ListOfConnectedUsbDevices.Cast<ZigbeeUsbDevice>().Any(usbDevice => usbDevice.ComPorts.Contains(comPort)))
					return true;
				}
			finally
				{
				Monitor.Exit(connectedUsbDevices);
				}
			return false;
			}

		/// <summary>
		/// Queries WMI afresh for every PnP entity whose id contains this detector's vendor and
		/// product ids, without consulting the cached list.
		/// </summary>
		public List<string> GetListOfComPortsInUseByConnectedUsbDevices() => GetComPortsIntermittently(GetDevicesQueryObject()).ToList();

		public string GetSerialNumberOfUsbDeviceByComPort(string comPort)
			{
			ThrowArgumentExceptionOnNull(nameof(comPort), comPort);

			var scope = GetManagementScope(Environment.MachineName, @"\root\CIMV2");
			var query = GetDevicesQueryObject();

			string result = string.Empty;
			string parentDeviceId;
			string devicePnpDeviceId;
			int    index;

			using(var searcher  = new ManagementObjectSearcher(scope, query))
				 {
				// Matching is by substring on AssociatedBaseBoardDevice, and if several entities
				// match, the last one wins; with no match the result stays empty.
				foreach(ManagementObject searchObject in searcher.Get())
					{
					parentDeviceId = searchObject["AssociatedBaseBoardDevice"].ToString();

					if(!parentDeviceId.Contains(comPort))
						continue;

					devicePnpDeviceId = searchObject["PnpDeviceID"].ToString();
					// Keeps the text after the last '&', so an id ending in "&ABC" gives "ABC";
					// with no '&', index is -1 and the whole id is kept.
					index = devicePnpDeviceId.LastIndexOf('&');
					result = devicePnpDeviceId.Remove(0, index + 1);
					}
				return result;
				}
			}

		public override void AddConnectedUsbDevices(List<UsbDevice> listOfUsbDevices)
			{
			var connectedUsbDevices = ListOfConnectedUsbDevices;

			try
				{
				Monitor.Enter(connectedUsbDevices);

				// Every element must be a ZigbeeUsbDevice, or the foreach cast throws; the
				// duplicate check re-enters the same Monitor, which is allowed because the lock is
				// reentrant.
				foreach(ZigbeeUsbDevice usbDevice in listOfUsbDevices)
					{
					if(UsbDeviceExistsInListOfConnectedUsbDevices(usbDevice))
						continue;

					ListOfConnectedUsbDevices.Add(usbDevice);
					// The WMI port lookup runs on the thread pool so it does not hold the list
					// lock; ComPorts is assigned whenever that work item finishes.
					ThreadPool.QueueUserWorkItem(s => usbDevice.ComPorts = GetListOfComPortsOfUsbDevice(usbDevice));
					}
				}
			finally
				{
				Monitor.Exit(connectedUsbDevices);
				}
			}
		
		protected override UsbDevice AddUsbDeviceToListOfConnectedUsbDevices(DeviceNotifyEventArgs deviceNotifyEventArguments)
			{
			ThrowArgumentExceptionOnNull(nameof(deviceNotifyEventArguments), deviceNotifyEventArguments);

			var usbDevice = GetZigbeeUsbDeviceFromDeviceNotifyEventArguments(deviceNotifyEventArguments);
			// Returns the newly built device whether or not it was added, so after a duplicate the
			// returned instance is not the one in the list.
			AddConnectedUsbDevices(new List<UsbDevice> { usbDevice });

			return usbDevice;
			}

		protected override UsbDevice RemoveUsbDeviceFromListOfConnectedUsbDevices(DeviceNotifyEventArgs deviceNotifyEventArguments)
			{
			ThrowArgumentExceptionOnNull(nameof(deviceNotifyEventArguments), deviceNotifyEventArguments);

			var connectedUsbDevices = ListOfConnectedUsbDevices;

			try
				{
				Monitor.Enter(connectedUsbDevices);

				foreach(ZigbeeUsbDevice usbDevice in ListOfConnectedUsbDevices)
					{
					// Devices are matched by serial number only; vendor and product ids are not
					// compared here.
					if(!usbDevice.SerialNumber.Equals(deviceNotifyEventArguments.Device.SerialNumber))
						continue;

					var connectedUsbDevice = usbDevice;
					// Returning right after Remove ends the enumeration, so the foreach never
					// advances over the list it has just modified.
					ListOfConnectedUsbDevices.Remove(usbDevice);
					return connectedUsbDevice;
					}
				}
			finally
				{
				Monitor.Exit(connectedUsbDevices);
				}
			return null;
			}

		protected override bool UsbDeviceExistsInListOfConnectedUsbDevices(UsbDevice usbDevice)
			{
			ThrowArgumentExceptionOnNull(nameof(usbDevice), usbDevice);

			var connectedUsbDevices = ListOfConnectedUsbDevices;

			try
				{
				Monitor.Enter(connectedUsbDevices);

				// Equality is decided by ZigbeeUsbDevice's Equals, not by reference.
				if(ListOfConnectedUsbDevices.Cast<ZigbeeUsbDevice>().Any(usbDev => usbDev.Equals(usbDevice)))
					return true;
				}
			finally
				{
				Monitor.Exit(connectedUsbDevices);
				}
			return false;
			}

		protected override bool IsVendorAndProductSpecificDevice(DeviceNotifyEventArgs deviceNotifyEventArguments)
			{
			ThrowArgumentExceptionOnNull(nameof(deviceNotifyEventArguments), deviceNotifyEventArguments);

			if(deviceNotifyEventArguments.Device is null)
				return false;

			var usbDevice = deviceNotifyEventArguments.Device;
			if(usbDevice is null)
				return false;

			return usbDevice.IdVendor == VendorId && usbDevice.IdProduct == ProductId;
			}

		private ZigbeeUsbDevice GetZigbeeUsbDeviceFromDeviceNotifyEventArguments(DeviceNotifyEventArgs deviceNotifyEventArguments)
			{
			ThrowArgumentExceptionOnNull(nameof(deviceNotifyEventArguments), deviceNotifyEventArguments);

			// Copies ids, serial number and name from the notification's device into a new tracked
			// object.
			return new ZigbeeUsbDevice((ushort)deviceNotifyEventArguments.Device.IdVendor, (ushort)deviceNotifyEventArguments.Device.IdProduct,
												deviceNotifyEventArguments.Device.SerialNumber,  deviceNotifyEventArguments.Device.Name);
			}

		private List<string> GetListOfComPortsOfUsbDevice(ZigbeeUsbDevice usbDevice)
			{
			ThrowArgumentExceptionOnNull(nameof(usbDevice), usbDevice);

			return GetComPortsIntermittently(GetComPortsUsbDeviceInUseOfDeviceQueryObject(usbDevice)).ToList();
			}

		private IEnumerable<string> GetComPortsIntermittently(ObjectQuery usbDeviceSearchQueryObject)
			{
			List<string>    listOfComPorts = new List<string>();
			ManagementScope scope          = GetManagementScope(Environment.MachineName, @"\root\CIMV2");

			using(ManagementObjectSearcher searcher  = new ManagementObjectSearcher(scope, usbDeviceSearchQueryObject))
				{
				foreach(ManagementBaseObject obj in searcher.Get())
					{
					var baseboard = (ManagementObject)obj;

					var comPort = baseboard["AssociatedBaseBoardDevice"].ToString();
					if(comPort.Contains(@"COM"))
						{
						// Keeps the text from the last "COM", then strips quotes; the exact
						// text left depends on the WMI value.
						comPort = comPort.Substring(comPort.LastIndexOf(@"COM", StringComparison.InvariantCulture));
						comPort = comPort.Replace("\"", string.Empty);
						listOfComPorts.Add(comPort);
						}
					}
				}
			return listOfComPorts;
			}

		private ObjectQuery GetComPortsUsbDeviceInUseOfDeviceQueryObject(ZigbeeUsbDevice usbDevice)
			{
			ThrowArgumentExceptionOnNull(nameof(usbDevice), usbDevice);

			// Backslashes and single quotes are escaped for the WQL string literal; a null serial
			// stays null and is formatted as empty, giving a '%vid&pid&%' pattern.
			var       serialNumber  = usbDevice.SerialNumber?.Replace(@"\", @"\\").Replace("'", @"\'");
			// The LIKE pattern matches any DeviceID that contains vendor id, product id and serial
			// number joined by '&'.
			var       devicesString = string.Format(@"'%{0}&{1}&{2}%'", usbDevice.VendorIdAsString, usbDevice.ProductIdAsString, serialNumber);
			var       query         = "Select * from Win32_PnPEntity WHERE DeviceID LIKE " + devicesString;
			ObjectQuery queryObject   = new ObjectQuery(query);
			return queryObject;
			}

		private ObjectQuery GetDevicesQueryObject()
			{
			string devicesString = string.Format(@"'%{0}&{1}%'", VendorIdAsString, ProductIdAsString);
			string queryString   = "Select * from Win32_PnPEntity WHERE DeviceID LIKE " + devicesString;
			ObjectQuery queryObject    = new ObjectQuery(queryString);
			return queryObject;
			}

		private ManagementScope GetManagementScope(string machineName, string path)
			{
			// The scope is built and connected on every call, so a WMI connection failure surfaces
			// as an exception from Connect here.
			ThrowArgumentExceptionOnNull(machineName, path);

			// Impersonation with privileges enabled lets the WMI queries run under the caller's
			// identity.
			ConnectionOptions options = new ConnectionOptions
				{
				Impersonation  = ImpersonationLevel.Impersonate,
				Authentication = AuthenticationLevel.Default,
				EnablePrivileges = true
				};

			ManagementScope managementScope = new ManagementScope
				{
				Path    = new ManagementPath(@"\\" + machineName + path),
				Options = options
				};
			managementScope.Connect();

			return managementScope;
			}
		}
	}
