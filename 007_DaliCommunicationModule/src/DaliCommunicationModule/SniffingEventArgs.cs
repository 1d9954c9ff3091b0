using CommLayerInterface;

namespace DaliCommunicationModule
{
    /// <summary>
    /// One frame seen on the bus, with the fields DaliCommLayer hands on as SniffingDataEventArgs.
    /// </summary>
    public class SniffingEventArgs : SniffingDataEventArgs
    {
    }
}
