/*
 * Holds a four-part version that only the constructor sets, and compares two versions part by
 * part.
 */
using System;

namespace Utility
{
  /// <summary>
  /// SimpleVersion Class
  /// Allows for interpretation of an Utility.SimpleVersion attribute into individual Integer properties.
  /// </summary>
  public class SimpleVersion : IEquatable<SimpleVersion>
  {
    public SimpleVersion(int major, int minor, int micro, int update)
    {
      Major = major;
      Minor = minor;
      Micro = micro;
      Update = update;
    }

    public int Major { get; private set; }

    public int Minor { get; private set; }

    public int Micro { get; private set; }

    public int Update { get; private set; }

    public bool Equals(SimpleVersion other)
    {
      // A null argument is never equal, and returning here keeps the comparisons below from
      // dereferencing it.
      if (other == null)
        return false;
      
      if (this.Major != other.Major)
        return false;

      if (this.Minor != other.Minor)
        return false;

      if (this.Micro != other.Micro)
        return false;

      if (this.Update != other.Update)
        return false;

      return true;
    }
  }
}
