/*
 * Declares sending one command id with a data byte to a short address.
 */
using DaliCommunicationModule;

internal interface IDaliTransmitter
{
    CommunicationData Transmit(byte shortAddress, int cmdId, byte data);
}
