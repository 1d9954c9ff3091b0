/*
 * Forwards initialization, finalization and abort requests for a network node to the handler the
 * communication manager returns for the node's comm type, but only when that handler implements
 * ICommInitialization. Completion events from the handler are raised again as this proxy's own
 * events, with the proxy as sender. When no such handler exists, the query methods return false
 * and the done events fire at once with a failed, not-cancelled result. Subscribe to the done
 * events before starting, because that fallback raises them synchronously.
 */
using System;
using CommLayerInterface;
using NetworkLayout;

namespace CommLayer.InterfaceProxy
{
    public class CommInitializationProxy
	{
		private readonly ICommunicationManager _commManager;

		public event EventHandler<StatusEventArgs> CommInitializationDone;

		public event EventHandler<StatusEventArgs> CommFinalizationDone;

		public CommInitializationProxy(ICommunicationManager commManager)
		{
			_commManager = commManager;
		}

		public bool InitializationRequiresUserAction(NetworkNode node, out string header, out string text)
		{
			if (_commManager.GetCommunicationHandler(node.Type.ToCommType()) is ICommInitialization commInitialization)
			{
				return commInitialization.InitializationRequiresUserAction(node, out header, out text);
			}
			// Without an initialization-capable handler, both texts are empty and no user action
			// is reported.
			header = string.Empty;
			text = string.Empty;
			return false;
		}

		public bool InitializationRequired(NetworkNode node)
		{
			if (_commManager.GetCommunicationHandler(node.Type.ToCommType()) is ICommInitialization commInitializer)
			{
				return commInitializer.InitializationRequired(node);
			}
			return false;
		}

		public void InitializeCommunication(NetworkNode node, ReadWriteStatus status)
		{
			if (_commManager.GetCommunicationHandler(node.Type.ToCommType()) is ICommInitialization commInitClass)
			{
				// Subscribing before the start means a completion raised during an inline run is
				// still caught. Each call adds one subscription, which the wrapper removes when
				// the event arrives.
				commInitClass.CommInitializationDone += CommInitializationDoneWrapper;
				// For ESP the handler runs inline on the caller's thread. Every other type runs on
				// a separate thread, so the call returns before initialization finishes.
				if (_commManager.CurrentCommType == CommType.ESP)
				{
					commInitClass.InitializeCommunication(node, status);
				}
				else
				{
					Utility.Threading.ThreadedExecution(delegate
					{
						commInitClass.InitializeCommunication(node, status);
					}, "CommInitializionProxy.InitializeCommunication");
				}
			}
			else
			{
				// Reports failure synchronously, before this method returns.
				CommInitializationDoneWrapper(new StatusEventArgs(result: false, cancelled: false));
			}
		}

		public void AbortInitialization(CommType commType)
		{
			if (_commManager.GetCommunicationHandler(commType) is ICommInitialization commInitializer)
			{
				commInitializer.AbortInitialization();
			}
		}

		public bool AbortInitializationSupported(NetworkNode node)
		{
			if (_commManager.GetCommunicationHandler(node.Type.ToCommType()) is ICommInitialization commInitializer)
			{
				return commInitializer.AbortInitializationSupported;
			}
			return false;
		}

		public void FinalizeCommunication(NetworkNode node)
		{
			if (_commManager.GetCommunicationHandler(node.Type.ToCommType()) is ICommInitialization commInitClass)
			{
				commInitClass.CommFinalizationDone += CommFinalizationDoneWrapper;
				// This branch tests IsRunningESPProtocol, while initialization tests
				// CurrentCommType.
				if (_commManager.IsRunningESPProtocol())
				{
					commInitClass.FinalizeCommunication(node);
				}
				else
				{
					Utility.Threading.ThreadedExecution(delegate
					{
						commInitClass.FinalizeCommunication(node);
					}, $"{commInitClass.GetType()}.FinalizeCommunication");
				}
			}
			else
			{
				CommFinalizationDoneWrapper(new StatusEventArgs(result: false, cancelled: false));
			}
		}

		/// <summary>
		/// The subscription is removed only when the sender is an ICommInitialization. The event is
		/// then re-raised with the proxy as sender.
		/// </summary>
		private void CommInitializationDoneWrapper(object sender, StatusEventArgs e)
		{
			if (sender is ICommInitialization commInitialization)
			{
				commInitialization.CommInitializationDone -= CommInitializationDoneWrapper;
			}
			CommInitializationDoneWrapper(e);
		}

		private void CommFinalizationDoneWrapper(object sender, StatusEventArgs e)
		{
			if (sender is ICommInitialization commInitialization)
			{
				commInitialization.CommFinalizationDone -= CommFinalizationDoneWrapper;
			}
			CommFinalizationDoneWrapper(e);
		}

		private void CommInitializationDoneWrapper(StatusEventArgs result)
		{
			// The null-conditional call makes raising with no subscribers a no-op.
			this.CommInitializationDone?.Invoke(this, result);
		}

		private void CommFinalizationDoneWrapper(StatusEventArgs result)
		{
			this.CommFinalizationDone?.Invoke(this, result);
		}
	}
}
