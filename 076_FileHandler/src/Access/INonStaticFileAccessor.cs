using System;

namespace FileHandler
{
    /// <summary>
    /// Saves and loads objects as XML files, plain or encrypted, through an instance that callers
    /// are handed instead of the static <see cref="XML.XMLHandler"/>.
    /// </summary>
    public interface INonStaticFileAccessor
    {
        object Load(string fileName, Type type);

        object LoadAndDecrypt(string fileName, Type type);

        void SaveObjectToXml(string fileName, object objSave, Type type);

        void SerializeObjectAndEncrypt(object objSave, string fileName);
    }
}
