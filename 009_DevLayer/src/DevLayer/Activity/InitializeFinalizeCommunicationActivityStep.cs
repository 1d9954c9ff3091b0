namespace DevLayer.Activity
{
	/// <summary>
	/// An enumeration with the steps of the InitializeFinalizeCommunicationActivity. Each step has an associated <see cref="Steps.step"/> in the step handler.
	/// </summary>
	public enum InitializeFinalizeCommunicationActivityStep
    {
        ///<summary>
        /// The initialize communication method can wait for a bit so that the bus power cycle get to a particular state
        /// then the communication gets initialized, otherwise an error is added to the transform for displaying.
        ///</summary>
        IdentificationErrorUnsupportedDevice,
        /// <summary>
        /// Wrapper for Initialize communication, looping until we have initialized or failed. Uses <see cref="CommLayer.CommunicationManager.Disconnect()"/> and <see cref="CommLayer.CommunicationManager.Connect()"/>
        /// </summary>
        InitializingCommunication,

		/// <summary>
		/// Wrapper for Finalize communication, takes the initialization flags and tries to undo the initializing. 
		/// This method checks the state of communication and if required performs a connect.
		/// </summary>
		FinalizingCommunication,

        /// <summary>
        ///<para> The finalize communication activity or transform might fail sometimes because of the timeout exception setting.</para>
        ///<para>To overcome the issue the timeout.UseCustomTimeoutValue bool is set to true. In order to set the timeout with custom values.</para>
        ///<para>This will now increase the finalize timeout parameter and then a connection is made with connect and then disconnected.</para>
        ///<para>Only after this operation it is safe to go ahead and disconnect.</para>
        /// </summary>
        FinalizingCommunicationError,

        /// <summary>Same step as InitializingCommunication.</summary>
        InitializeCommunication = InitializingCommunication,

        /// <summary>Same step as FinalizingCommunication.</summary>
        FinalizeCommunication = FinalizingCommunication,

        /// <summary>Same step as FinalizingCommunicationError.</summary>
        CommunicationFinalization = FinalizingCommunicationError
	}
}
