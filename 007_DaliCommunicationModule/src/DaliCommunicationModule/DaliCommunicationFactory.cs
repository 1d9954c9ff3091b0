/*
 * Builds the DALI communication stack and registers embedded assemblies for dynamic loading before
 * any of it is constructed. Creating a module first fills the static DLL name list and hands it to
 * AssemblyLoading, then wires one query and one set communicator into a router, a memory, a
 * discovery controller and the service. Every instance shares the one static cancellation token,
 * and the comm handler path goes through the same module creation.
 */
using System.Collections.Generic;
using System.Text;
using CommLayerInterface;
using Utility;
using Utility.Types;


namespace DaliCommunicationModule
{
  public static class DaliCommunicationFactory
  {


    private static readonly List<string> _neededDlls = new List<string>();
    private static readonly CancellationToken _cancellationToken = new CancellationToken();

    public static IDaliCommunicationModule CreateDaliCommunicationModule()
    {
      LoadEmbeddedDlls();

      return CreateModule(_cancellationToken);
    }

    private static IDaliCommunicationModule CreateModule(CancellationToken cancellationToken)
    {
      // The same list instance is passed to every component below, so all of them see these two
      // communicators.
      var communicators = new List<IDaliCommunicator>()
      {
        new DaliQueryCommand(),
        new DaliSetCommand(),
      };

      IDaliTransmitter transmitter = new DaliCommandRouter(communicators);
      IDaliMemory memory = new DaliCommunicator(communicators);
      var discovery = new DaliDiscoveryController(communicators, memory, cancellationToken);

      var daliCommunication = new DaliCommunicationService(communicators, transmitter, memory, discovery);
      return daliCommunication;
    }

    public static ICommHandler CreateDaliCommHandler()
    {
      // Building the handler also runs LoadEmbeddedDlls through CreateDaliCommunicationModule.
      ICommHandler commHandler = new DaliCommLayer(DatabaseHandler.MemoryBanksDatabaseHandler.Instance, CreateDaliCommunicationModule(), _cancellationToken);
     
      return commHandler;
    }

    public static void LoadEmbeddedDlls()
    {
      _neededDlls.Add("DaliCommunicationModule.Drivers.DaliBuster2Driver.dll");
      _neededDlls.Add("DaliCommunicationModule.Components.IOLab.DaliBuster2.dll");
      _neededDlls.Add("DaliCommunicationModule.Components.IOLab.Dali.dll");
      _neededDlls.Add("DaliCommunicationModule.Components.IOLab.Generic.dll");
      _neededDlls.Add("DaliCommunicationModule.Components.IOLab.UI_Elements.dll");
      // These four names come from ResourceLoader by numeric id rather than from literals.
      _neededDlls.Add(ResourceLoader.GetString(9400));
      _neededDlls.Add(ResourceLoader.GetString(9449));
      _neededDlls.Add(ResourceLoader.GetString(9423));
      _neededDlls.Add(ResourceLoader.GetString(9465));


      AssemblyLoading.EnableDynamicLoadingForDlls(System.Reflection.Assembly.GetExecutingAssembly(), _neededDlls, "DaliCommunicationModule.Components.IOLab.DaliBuster2.dll");
    }
  }
}
