/*
 * Defines five assembly-level attributes, each taking one int or bool in its constructor and
 * exposing it through a get-only property, so the value is fixed when applied and read back via
 * reflection.
 */
using System;

namespace Utility.AssemblyInfoAttributes
{
    /// <summary>
    /// AttributeUsage leaves AllowMultiple at its default of false, so each of these attributes can
    /// appear at most once per assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class SimpleVersionMicroAttribute : Attribute
    {
        public SimpleVersionMicroAttribute(int simpleVersionMicro) { SimpleVersionMicro = simpleVersionMicro; }

        public int SimpleVersionMicro { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class SimpleVersionMinorAttribute : Attribute
    {
        public SimpleVersionMinorAttribute(int simpleVersionMinor) { SimpleVersionMinor = simpleVersionMinor; }

        public int SimpleVersionMinor { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class SimpleVersionUpdateAttribute : Attribute
    {
        public SimpleVersionUpdateAttribute(int simpleVersionUpdate) { SimpleVersionUpdate = simpleVersionUpdate; }

        public int SimpleVersionUpdate { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class UpdaterAttribute : Attribute
    {
        public UpdaterAttribute(bool updater)
        {
            Updater = updater;
        }

        /// <summary>
        /// Virtual, so a derived attribute can override the getter and report a value other than
        /// the constructor argument.
        /// </summary>
        public virtual bool Updater
        {
            get;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class UserSoftwareKeyAttribute : Attribute
    {
        public UserSoftwareKeyAttribute(bool userSoftwareKey)
        {
            UserSoftwareKey = userSoftwareKey;
        }

        public virtual bool UserSoftwareKey
        {
            get;
        }
    }
}
