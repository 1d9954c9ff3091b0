namespace DevLayer.Activity
{
    /// <summary>
    /// An enumeration of current step.
    /// </summary>
    /// <remarks>Currently for the wait for device leave activity, it can send the remote commands to the master remote or another original one.
    /// Ofcourse the baud rate will have to be configured before it.
    /// </remarks>
    public enum WaitForDeviceActionActivityStep
    {
        ///<summary>
        ///<para>This step is used to wait for the device itself, so if its not there it will not be able to find it.</para>
        ///<para>It takes the timeout to wait for device and checks for its presence in every 100ms. It completes when the 
        ///device was there or an error was encountered.</para>
        /// </summary>
        /// <remarks><para>If the add is found the factory reset is sent followed by gear type and device description.Hence, the name camera output will show the device has been found.</para>
        /// <para>Then after a while when the device is reset it will show that it cannot find the device anymore.</para>
        /// </remarks>
        WaitForDevicePresent,


        ///<summary>
        ///<para>This is the second part of the process where it will try to detect the device leaves and when it leaves the process is done. This section of the code warrants
        ///a minimum of 2 previous states so that it can check is the device was present for [number of states] amount of times and then only it can attempt to
        ///detect for device leave.
        ///</para>
        /// </summary>
        DoneAndWaitForDeviceLeave,

        /// <summary>
        /// DtR operations have been removed from the software.
        /// </summary>
        WaitForDeviceToStart,

        ///<summary>
        ///DtR operations have been removed from the software
        /// </summary>
        DoneAndWaitForDeviceToStart,

        ///<summary>
        ///DtR operations have been removed from the software
        /// </summary>
        WaitForDeviceToRead,

        /// <summary>Same step as WaitForDevicePresent.</summary>
        Start = WaitForDevicePresent,

        /// <summary>Same step as DoneAndWaitForDeviceLeave.</summary>
        DoneForDevice = DoneAndWaitForDeviceLeave,

        /// <summary>Same step as DoneAndWaitForDeviceToStart.</summary>
        WaitForActionOnDevice = DoneAndWaitForDeviceToStart,

        /// <summary>Waiting for a device before it is read or started.</summary>
        WaitForDevice
    }
}
