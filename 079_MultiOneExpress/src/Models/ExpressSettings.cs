/*
 * Holds the label-print preference and keeps it as XML in user.config, inside an
 * application-specific data folder. The static constructor finds the folder and loads the settings
 * on first use. If loading throws, defaults are used and HasLoadFailure is set; a later Save
 * clears it.
 */
using System;
using System.IO;
using FileHandler.XML;
using Utility;

namespace MultiOneExpress.Models
{
  public class ExpressSettings
  {
    public bool EnableLabelPrint { get; set; }
  }

  public static class ExpressSettingsManager
  {
    private const string FILE_NAME = "user.config";
    private static readonly string _settingsPath;

    static ExpressSettingsManager()
    {
      HasLoadFailure = false;
      _settingsPath = AssemblyInfo.GetApplicationDataPathWithApplicationSpecificHash();
      LoadSettings();
    }

    public static ExpressSettings Settings { get; set; }

    internal static bool HasLoadFailure { get; private set; }

    public static void Save()
    {
      HasLoadFailure = false;
      // The folder is created on first save, because loading accepts that it does not exist.
      if (!Directory.Exists(_settingsPath))
        Directory.CreateDirectory(_settingsPath);
      XMLHandler.SaveObjectToXml(Path.Combine(_settingsPath, FILE_NAME), Settings, typeof(ExpressSettings));
    }

    private static void LoadSettings()
    {
      if (File.Exists(Path.Combine(_settingsPath, FILE_NAME)))
      {
        HasLoadFailure = false;
        try
        {
          Settings = (ExpressSettings)XMLHandler.Load(Path.Combine(_settingsPath, FILE_NAME), typeof(ExpressSettings));
        }
        catch (Exception)
        {
          // An unreadable file gives default settings (label printing off) instead of an exception
          // from type initialization.
          Settings = new ExpressSettings();
          HasLoadFailure = true;
        }
      }
      else
      {
        Settings = new ExpressSettings();
      }
    }
  }
}
