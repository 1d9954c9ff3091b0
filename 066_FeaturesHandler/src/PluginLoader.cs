using FeatureGenerics.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

/// <summary>
/// Loads feature plug-ins once, from the static constructor, and keeps them for the life of the
/// process.
/// </summary>
internal static class PluginLoader
{
    private const string FEATURE_PLUGIN_INTERFACE_NAME = "IFeaturePlugin";

    private const string SEARCH_PATTERN_PLUGINS = "Feature*.dll";
    private const string PLUGINS_FOLDER = @"";
    /// <summary>
    /// Stays null when the assembly location has no directory. Directory.Exists then returns false
    /// and no plug-ins are loaded.
    /// </summary>
    private static readonly string _pathOfPlugins;

    private static List<IFeaturePlugin> plugins = new List<IFeaturePlugin>();
    public static List<IFeaturePlugin> Plugins => plugins;


    /// <summary>
    /// A failure while loading a file escapes from here and makes later use of this class throw
    /// TypeInitializationException.
    /// </summary>
    static PluginLoader()
    {
        string currentExeDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        if (!string.IsNullOrEmpty(currentExeDirectory))
        {
            _pathOfPlugins = Path.Combine(currentExeDirectory, PLUGINS_FOLDER);
        }

        LoadFeaturePlugins();
    }

    /// <summary>
    /// Returns the first plug-in whose id matches exactly, with case-sensitive ordinal equality, or
    /// null if none matches. A plug-in whose FeatureId is null makes this throw.
    /// </summary>
    public static IFeaturePlugin FindPlugin(string featureId)
    {
        return Plugins.FirstOrDefault(plugin => plugin.FeatureId.Equals(featureId));
    }

    private static void LoadFeaturePlugins()
    {
        if (Directory.Exists(_pathOfPlugins))
        {
            var pluginFilenames = Directory.GetFiles(_pathOfPlugins, SEARCH_PATTERN_PLUGINS);
            for (var index = 0; index < pluginFilenames.Length; index++)
            {
                var pluginFilename = pluginFilenames[index];
                // Skips any file whose path contains the interface name, so the library that
                // defines the interface is not scanned as a plug-in.
                if (pluginFilename.Contains(FEATURE_PLUGIN_INTERFACE_NAME))
                {
                    continue;
                }

                List<IFeaturePlugin> actualPlugins = LoadPluginFromFile(pluginFilename);
                if (actualPlugins.Any())
                {
                    // Only plug-ins that support XML export are kept, and any others are dropped.
                    Plugins.AddRange(actualPlugins.Where(plugin => plugin.IsHandlerSupported(Utility.HandlerType.ExportToXml)));
                }
            }
        }
    }

    private static List<IFeaturePlugin> LoadPluginFromFile(string pluginFilename)
    {
        // LoadFile loads by exact path, and it throws rather than returning null if the file is
        // not a valid assembly.
        var pluginAssembly = Assembly.LoadFile(pluginFilename);
        if (pluginAssembly != null)
        {
            return GetInstancesOfPluginsInAssembly(pluginAssembly);
        }

        return new List<IFeaturePlugin>();
    }

    private static List<IFeaturePlugin> GetInstancesOfPluginsInAssembly(Assembly pluginAssembly)
    {
        var featurePluginTypes = new List<IFeaturePlugin>();
        // An assembly with types that cannot be loaded (a WPF view where WPF is missing) still
        // offers the types that can.
        Type[] allTypes;
        try
        {
            allTypes = pluginAssembly.GetTypes();
        }
        catch (ReflectionTypeLoadException ex)
        {
            allTypes = ex.Types.Where(type => type != null).ToArray();
        }
        for (var typeIndex = 0; typeIndex < allTypes.Length; typeIndex++)
        {
            var type = allTypes[typeIndex];
            try
            {
                // Only public, concrete types can be created here. Activator needs a public
                // parameterless constructor, otherwise the exception is caught and the type is
                // skipped.
                if ((type.IsInterface ||
                     type.IsAbstract ||
                     !type.IsPublic)) continue;

                //GetInterface(FEATURE_PLUGIN_INTERFACE_NAME) is same in comparison to GetInterfaces().Any(i => i.Name == FEATURE_PLUGIN_INTERFACE_NAME)
                if (type.GetInterface(FEATURE_PLUGIN_INTERFACE_NAME) is null) continue;

                featurePluginTypes.Add((IFeaturePlugin)Activator.CreateInstance(type));
            }
            catch (Exception ex)
            {
                // This happens in case something is wrong with plugin or one of its dependancy
                // Continue loading next plugin without stopping the loop.
                // Tip for debugging; while setting breakpoints, outcomment try-catch block.
                Console.WriteLine("Feature could not be loaded. Reason: {0} ({1})", (ex.InnerException ?? ex).Message, ex.InnerException?.InnerException);
            }
        }

        return featurePluginTypes;
    }
}
