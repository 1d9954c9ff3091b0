using System;
using System.IO;
using System.Security.Cryptography;
using System.Reflection;
using System.Runtime.InteropServices;
 
using Utility.AssemblyInfoAttributes;
 
namespace Utility
{
  /// <summary>
  /// Every lookup targets the entry assembly, not this library, so the calling program must declare
  /// the attributes.
  /// </summary>
  public static class AssemblyInfo
  {
    private const int TRIAL_PERIOD_MONTHS = 2;

    /// <summary>
    /// Returns current program/module execution location.
    /// </summary>
    /// <returns></returns>
    public static string GetAssemblyLocation()
    {
      // This throws if there is no entry assembly, for example when called from unmanaged hosting.
      // Every member below relies on the same call.
      return Assembly.GetEntryAssembly().Location;
    }

    /// <summary>
    /// Returns path to the program/module executing assembly-specific writable areas for persistent data storage.
    /// </summary>
    /// <returns></returns>
    public static string GetApplicationDataPathWithApplicationSpecificHash()
    {
      string t_Path = string.Empty;
      string t_HashedPath = string.Empty;
      string t_Location = Assembly.GetEntryAssembly().Location;

      // The entry assembly's full path is hashed so that copies of the same product installed in
      // different folders get separate data directories under the product folder.
      HashAlgorithm t_HashAlgorithm = SHA1.Create();

      if (t_HashAlgorithm != null)
      {
        byte[] t_AssemblyLocationHashBytes = t_HashAlgorithm.ComputeHash(System.Text.Encoding.UTF8.GetBytes(t_Location));

        t_Path = GetApplicationDataPath();

        // The hashed path segment depends on the exact location string. Moving or renaming the
        // install folder therefore yields a new, empty data directory.
        t_HashedPath = Conversion.ParseByteArrayToHexString(t_AssemblyLocationHashBytes);

        t_Path = Path.Combine(t_Path, t_HashedPath);

        // Directory creation is done here so callers can write into the returned path directly.
        if (Directory.Exists(t_Path) == false) 
          Directory.CreateDirectory(t_Path);
      }
      else
        return string.Empty;

      return t_Path;
    }


    /// <summary>
    /// Returns path to the program/module executing assembly-specific writable areas for persistent data storage.
    /// </summary>
    /// <returns></returns>
    public static string GetApplicationDataPath()
    {
      string t_Path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

      string t_AssemblyProductDirName = string.Empty;

      object[] t_ProductAttributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);

      // Each attribute is used only when exactly one instance is present. Otherwise it contributes
      // nothing to the folder name.
      if (t_ProductAttributes.Length == 1)
        t_AssemblyProductDirName += ((AssemblyProductAttribute)t_ProductAttributes[0]).Product;

      object[] t_ProfileAttributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(ProfileAttribute), false);

      if (t_ProfileAttributes.Length == 1)
        t_AssemblyProductDirName += string.Concat("\\", ((ProfileAttribute)t_ProfileAttributes[0]).Profile);

      // With neither attribute present, the path would collapse to the ApplicationData root
      // itself, so this case throws instead.
      if (t_AssemblyProductDirName.Length <= 0) 
        throw new ApplicationException("[AssemblyInfo.GetApplicationDataPath()] Assembly does not have [assembly: AssemblyProduct(String.Empty)] attribute defined.");

      t_Path = Path.Combine(t_Path, t_AssemblyProductDirName);

      if (Directory.Exists(t_Path) == false) 
        Directory.CreateDirectory(t_Path);

      return t_Path;
    }

    /// <summary>
    /// Returns the Component Object Model (COM) 128 bit unique identifier of the program/module.
    /// </summary>
    /// <returns>A System.String value that represents the Guid of the .</returns>
    public static string GetGuid()
    {
      object[] t_Attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(GuidAttribute), false);

      // A missing or duplicated Guid attribute throws rather than returning an empty value.
      if (t_Attributes.Length == 1)
      {
        return ((GuidAttribute)t_Attributes[0]).Value;
      }

      throw new ApplicationException("[AssemblyInfo.GetGuid()] Assembly does not have [assembly: Guid(String.Empty)] attribute defined.");
    }

    /// <summary>
    /// Returns the program/module product descriptor.
    /// </summary>
    /// <returns>A System.String value.</returns>
    public static string GetProductName()
    {
      string t_AssemblyProduct = string.Empty;

      object[] t_ProductAttributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);

      if (t_AssemblyProduct.Length > 1)
        return t_AssemblyProduct;

      if (t_ProductAttributes.Length == 1)
        return ((AssemblyProductAttribute)t_ProductAttributes[0]).Product;

      throw new ApplicationException("[AssemblyInfo.GetProductName()] Assembly does not have [assembly: Product(String.Empty)] attribute defined.");
    }
    
    /// <summary>
    /// Returns the program/module application title descriptor.
    /// </summary>
    /// <returns>A System.String value.</returns>
    public static string GetApplicationTitle()
    {
      string t_AssemblyTitle = string.Empty;

      object[] t_TitleAttributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);

      if (t_TitleAttributes.Length == 1)
        t_AssemblyTitle = ((AssemblyTitleAttribute)t_TitleAttributes[0]).Title;

      // Titles of zero or one character are treated as undefined and cause the exception below.
      if (t_AssemblyTitle.Length > 1)
        return t_AssemblyTitle;

      throw new ApplicationException("[AssemblyInfo.GetApplicationTitle()] Assembly does not have [assembly: AssemblyTitle(String.Empty)] attribute defined.");
    }

    public static string GetApplicationVersionFull()
    {
      return Assembly.GetEntryAssembly().GetName().Version.ToString();
    }

    /// <summary>
    /// All four SimpleVersion attributes are required; the first missing one throws and no partial
    /// version is built.
    /// </summary>
    public static SimpleVersion GetApplicationVersionSimple()
    {
      int t_SimpleVersionMajor;

      object[] t_SimpleVersionMajorAttributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(SimpleVersionMajorAttribute), false);

      if (t_SimpleVersionMajorAttributes.Length == 1)
        t_SimpleVersionMajor = ((SimpleVersionMajorAttribute)t_SimpleVersionMajorAttributes[0]).SimpleVersionMajor;
      else
        throw new ApplicationException("[AssemblyInfo.GetApplicationVersionSimple()] Assembly does not have [assembly: SimpleVersionMajor(0)] attribute defined.");

      int t_SimpleVersionMinor;

      object[] t_SimpleVersionMinorAttributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(SimpleVersionMinorAttribute), false);

      if (t_SimpleVersionMinorAttributes.Length == 1)
        t_SimpleVersionMinor = ((SimpleVersionMinorAttribute)t_SimpleVersionMinorAttributes[0]).SimpleVersionMinor;
      else
        throw new ApplicationException("[AssemblyInfo.GetApplicationVersionSimple()] Assembly does not have [assembly: SimpleVersionMinor(0)] attribute defined.");

      int t_SimpleVersionMicro;

      object[] t_SimpleVersionMicroAttributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(SimpleVersionMicroAttribute), false);

      if (t_SimpleVersionMicroAttributes.Length == 1)
        t_SimpleVersionMicro = ((SimpleVersionMicroAttribute)t_SimpleVersionMicroAttributes[0]).SimpleVersionMicro;
      else
        throw new ApplicationException("[AssemblyInfo.GetApplicationVersionSimple()] Assembly does not have [assembly: SimpleVersionMicro(0)] attribute defined.");

      int t_SimpleVersionUpdate;

      object[] t_SimpleVersionUpdateAttributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(SimpleVersionUpdateAttribute), false);

      if (t_SimpleVersionUpdateAttributes.Length == 1)
        t_SimpleVersionUpdate = ((SimpleVersionUpdateAttribute)t_SimpleVersionUpdateAttributes[0]).SimpleVersionUpdate;
      else
        throw new ApplicationException("[AssemblyInfo.GetApplicationVersionSimple()] Assembly does not have [assembly: SimpleVersionUpdate(0)] attribute defined.");

      return new SimpleVersion(t_SimpleVersionMajor, t_SimpleVersionMinor, t_SimpleVersionMicro, t_SimpleVersionUpdate);
    }

    /// <summary>
    /// Returns whether the assembly is configured as an updater assembly.
    /// </summary>
    /// <returns></returns>
    public static bool GetUpdaterFlag()
    {
      // The flag must be declared explicitly; its absence throws rather than defaulting to false.
      object[] t_UpdaterAttributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(UpdaterAttribute), false);

      if (t_UpdaterAttributes.Length == 1)
        return ((UpdaterAttribute)t_UpdaterAttributes[0]).Updater;

      throw new ApplicationException("[AssemblyInfo.GetUpdaterFlag()] Assembly does not have [assembly: AssemblyInfoAttributes.Updater(false)] attribute defined.");
    }

    public static bool WithinTrialPeriod()
    {
      DateTime t_DateTimeNow = DateTime.Now;

      // The comparison is strictly earlier. At exactly the end instant the trial is over.
      if (t_DateTimeNow.CompareTo(EndOfTrialPeriod()) < 0)
        return true;

      return false;
    }

    public static DateTime EndOfTrialPeriod()
    {
      // The trial lasts TRIAL_PERIOD_MONTHS past the build date. AddMonths clamps the day, so a
      // build on 31 December ends on 28 or 29 February.
      return (GetBuildDateTime(Assembly.GetEntryAssembly())).AddMonths(TRIAL_PERIOD_MONTHS);
    }

    /// <summary>
    /// Returns whether the assembly is configured with a time bomb.
    /// </summary>
    /// <returns></returns>
    public static bool GetTimeBomb()
    {
      object[] t_TimeBombAttributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(TimeBombAttribute), false);

      if (t_TimeBombAttributes.Length == 1)
        return ((TimeBombAttribute)t_TimeBombAttributes[0]).TimeBomb;

      throw new ApplicationException("[AssemblyInfo.GetTimeBomb()] Assembly does not have [assembly: AssemblyInfoAttributes.TimeBomb(false)] attribute defined.");
    }

    /// <summary>
    /// Returns whether the assembly is configured to run key validation or not.
    /// </summary>
    /// <returns></returns>
    public static bool GetUserSoftwareKey()
    {
      object[] t_UserSoftwareKeyAttributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(UserSoftwareKeyAttribute), false);

      if (t_UserSoftwareKeyAttributes.Length == 1)
        return ((UserSoftwareKeyAttribute)t_UserSoftwareKeyAttributes[0]).UserSoftwareKey;

      throw new ApplicationException("[AssemblyInfo.GetUserSoftwareKey()] Assembly does not have [assembly: AssemblyInfoAttributes.UserSoftwareKey(false)] attribute defined.");
    }

    /// <summary>
    /// Extracts an embedded resource file in the current assembly, to a local filesystem path.
    /// </summary>
    /// <param name="resourceName"></param>
    /// <param name="filename"></param>
    public static void ExtractResourceToFile(string resourceName, string filename)
    {
      // An existing file is never overwritten, even if its contents differ from the resource.
      if (File.Exists(filename)) 
        return;

      // GetCallingAssembly is the assembly whose code called this method, so resources are looked
      // up there and not in this utility assembly.
      using (Stream s = Assembly.GetCallingAssembly().GetManifestResourceStream(resourceName))
      {
        if (s == null)
          return;

        using (FileStream fs = new FileStream(filename, FileMode.Create)) 
        {
          // The whole resource is read into memory in one call, sized by the stream length.
          byte[] b = new byte[s.Length];

          int r = s.Read(b, 0, b.Length);

          fs.Write(b, 0, r);
        }
      }
    }
    
    /// <summary>
    /// Returns the build date and time of a system assembly, directly from the IMAGE_NT_HEADERS -> IMAGE_FILE_HEADER -> TimeDateStamp field of the file.
    /// </summary>
    /// <param name="assembly"></param>
    /// <returns></returns>
    public static DateTime GetBuildDateTime(Assembly assembly)
    {
      // If the assembly has no file on disk (an empty or missing location), default(DateTime) is
      // returned. Callers then get year 1 rather than an exception.
      if (File.Exists(assembly.Location))
      {
				// The buffer is reused for both 4-byte reads and the header struct, so it must be
				// at least 4 bytes. The struct's 20 bytes already exceed that.
				var buffer = new byte[Math.Max(Marshal.SizeOf(typeof(AssemblyHeaderPart1)), 4)];

				using (var fileStream = new FileStream(assembly.Location, FileMode.Open, FileAccess.Read))
        {
          // Offset 0x3C of the DOS header holds a 4-byte little-endian offset to the PE signature;
          // that offset is read into the start of the buffer.
          fileStream.Position = 0x3C;

          int bytesRead = fileStream.Read(buffer, 0, 4);

          if(bytesRead != 4) 
            return default(DateTime); 

          // Jump to the PE signature. The read below only skips its 4 bytes, so the next read
          // starts at the file header.
          fileStream.Position = BitConverter.ToUInt32(buffer, 0);

          bytesRead = fileStream.Read(buffer, 0, 4);

          if (bytesRead != 4) 
            return default(DateTime); 

          // A short read means a truncated or non-PE file. The method then returns
          // default(DateTime) instead of parsing partial data.
          bytesRead = fileStream.Read(buffer, 0, buffer.Length);

          if(bytesRead != buffer.Length)
            return default(DateTime); 
        }

        // The buffer is pinned so its address stays fixed while Marshal.PtrToStructure copies the
        // bytes into the struct. It is freed in finally even if marshalling throws.
        var pinnedBuffer = GCHandle.Alloc(buffer, GCHandleType.Pinned);

            try
            {
				var structure = (AssemblyHeaderPart1)Marshal.PtrToStructure(pinnedBuffer.AddrOfPinnedObject(), typeof(AssemblyHeaderPart1));

               // TimeDateStamp is seconds since 1970-01-01 UTC; for example, 1500000000 becomes
               // 2017-07-14 02:40 UTC before conversion to local time. The multiplication happens
               // in 64 bits because TicksPerSecond is a long, so large stamps do not wrap.
               var res = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1) + new TimeSpan(structure.TimeDateStamp * TimeSpan.TicksPerSecond));

               return res;
            }
            finally
            {
               pinnedBuffer.Free();
            }
		}

	  return default(DateTime);
   }

    /// <summary>
		/// Simple struct to mimic some fields from COFF and PE files' headers, i.e. IMAGE_NT_HEADERS
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/ms680313(v=vs.85).aspx
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/ms680336(v=vs.85).aspx
		/// http://windowssdk.msdn.microsoft.com/en-us/library/ms680313.aspx
		/// http://msdn.microsoft.com/en-us/library/ms809762.aspx
		/// http://www.informit.com/articles/article.aspx?p=2265928&seqNum=9
		/// </summary>
		private struct AssemblyHeaderPart1
		{
			/// <summary>
			/// Field order and sizes must match IMAGE_FILE_HEADER exactly, 20 bytes in sequential
			/// layout, or TimeDateStamp is read from the wrong offset.
			/// </summary>
			public UInt16 Machine;
			public UInt16 NumberOfSections;
			public UInt32 TimeDateStamp; //!< Standard UNIX Epoch timestamp (the number of seconds since 1970-01-01 UTC).
			public UInt32 PointerToSymbolTable;
			public UInt32 NumberOfSymbols;
			public UInt16 SizeOfOptionalHeader;
			public UInt16 Characteristics;
		}
	}
}
