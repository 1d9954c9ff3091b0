using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using CommLayerInterface;

namespace CommLayer
{
    /// <summary>
    /// Helper class to manage command definitions for a protocol assembly.
    /// Using this class is optional, but it can save time for protocol
    /// developers who want to make use of the rest of the CommLayer framework.
    /// Assuming your project depends on this assembly, this class can make the
    /// following calls possible...
    /// 
    ///   using ProtocolLayer; // The namespace of your protocol assembly
    ///   
    ///   // Create commands
    ///   YourProtocol protocol = new YourProtocol();
    ///   CommandManager cm = new CommandManager(protocol);
    ///   ProtocolCommands commands = cm.LoadCommandsFromProtocol("ProtocolCommands.xml");
    /// </summary>
    public class CommandManager
    {
        private String protocolAssemblyName;
        /// <summary>
        /// Constructor nothing fancy - Pass it an instance of the protocol you want
        /// to use and it will remember the namespace of that protocol.
        /// </summary>
        /// <param name="protocol">an instance of a protocol</param>
        public CommandManager(Object protocol)
        {
            // Only the namespace is kept, and it is later passed to Assembly.Load as an assembly
            // name, so the two have to match for getProtocolResourceNames to work. A null protocol
            // throws here.
            protocolAssemblyName = protocol.GetType().Namespace;
        }

        /// <summary>
        /// Builds the resource name of the command xml inside the protocol assembly
        /// and returns an empty protocol commands object.
        /// </summary>
        /// <param name="resourceFileName">a file name and optional extension</param>
        public ProtocolCommands LoadCommandsFromProtocol(String resourceFileName)
        {
            // The name follows the manifest resource pattern Namespace.Resources.FileName, for
            // example "ProtocolLayer.Resources.ProtocolCommands.xml"; the value is not used
            // further.
            String resourceName = protocolAssemblyName + ".Resources." + resourceFileName;
            return new ProtocolCommands();
        }

        /// <summary>
        /// Intended to save a protocol commands object to an xml file; currently writes nothing.
        /// </summary>
        /// <param name="fileName">the file to save the commands to</param>
        /// <param name="commands">a populated protocol commands object</param>
        public void SaveToFile(String fileName, ProtocolCommands commands)
        {
        }

        /// <summary>
        /// Creates a commands template that you can use as a starting point for your own.
        /// </summary>
        /// <param name="fileName">the file you would like to save the template too</param>
        public void SaveTemplateToFile(String fileName)
        {
            ProtocolCommands commands = new ProtocolCommands();
            // The list is assigned before any command is added, so the setter sees an empty list
            // and leaves Commands empty; the template command never reaches the dictionary.
            commands.CommandsList = new List<Command>();

            commands.ProtocolVersion = "Required Template";
            Command firstCommand = new Command();

            {
                firstCommand.Name = "Optional Template";
                firstCommand.CMD = 0;
                firstCommand.Address = "0x0000";
                firstCommand.Type = "Optional";
                firstCommand.NrParameters = 0;
                firstCommand.NrDataBytes = 0;
                firstCommand.Checksum = "None";
                firstCommand.Description = Strings.TemplateDescription;

                // Parameters must be a list before the parameter block below calls Add on it.
                firstCommand.Parameters = new List<Parameter>();
            }
            {
                // Parameter is a struct, so it is copied into the list on Add; the fields are all
                // set before that call.
                Parameter param = new Parameter();
                param.Name = "Optional Parameter Template";
                param.Bytes = 0;
                param.DefaultValue = 0;
                param.MaxValue = 0;
                param.MinValue = 0;
                // Count is 1 rather than 0 so the template shows a parameter used once.
                param.Count = 1;
                firstCommand.Parameters.Add(param);
            }

            // Command is a struct; the copy added here holds the Parameters list by reference, so
            // both share it.
            commands.CommandsList.Add(firstCommand);

            // Writing depends entirely on SaveToFile.
            SaveToFile(fileName, commands);
        }     

        /// <summary>
        /// Returns the names of all assemblies referenced by this assembly.
        /// </summary>
        /// <returns>an array of string names</returns>
        public String[] getCommLayerAssemblyNames()
        {
            List<String> commLayerAssemblies = new List<String>();
            // This is the CommLayer assembly itself, so the names are its compile-time references,
            // not the protocol assembly's.
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyName[] names = assembly.GetReferencedAssemblies();
            foreach (AssemblyName name in names)
            {
                commLayerAssemblies.Add(name.Name);
            }

            return commLayerAssemblies.ToArray();
        }

        /// <summary>
        /// Returns the list of manifest resources of the assembly name that
        /// was passed into the arguments.
        /// </summary>
        /// <param name="assembly">the assembly name</param>
        /// <returns>the list of manifests found in the file</returns>
        public String[] getResourceNames(String assembly)
        {
            // Assembly.Load takes a display name, not a file path; an unknown name throws
            // FileNotFoundException.
            Assembly a = Assembly.Load(assembly);
            String[] names = a.GetManifestResourceNames();
            return names;
        }

        /// <summary>
        /// A convenient helper function that returns the list of resource names
        /// only from the protocol assembly this manager is associated with.
        /// </summary>
        /// <returns>the protocol resource names</returns>
        public String[] getProtocolResourceNames()
        {
            // Fails unless an assembly whose name equals the protocol namespace can be found.
            Assembly a = Assembly.Load(protocolAssemblyName);
            String[] names = a.GetManifestResourceNames();
            return names;            
        }
    }
}
