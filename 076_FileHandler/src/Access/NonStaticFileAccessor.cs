using System;
using System.IO;
using FileHandler.XML;

namespace FileHandler
{
    /// <summary>
    /// Plain files go through <see cref="XMLHandler"/>; encrypted files hold the XML encrypted to
    /// hex text by <see cref="ConversionWrapper.ConversionDllWrapper"/>, as project files do.
    /// </summary>
    public class NonStaticFileAccessor : INonStaticFileAccessor
    {
        public object Load(string fileName, Type type)
        {
            return XMLHandler.Load(fileName, type);
        }

        public object LoadAndDecrypt(string fileName, Type type)
        {
            var xml = ConversionWrapper.ConversionDllWrapper.Convert(File.ReadAllText(fileName), false);
            return XMLHandler.DeserializeObject(xml, type);
        }

        public void SaveObjectToXml(string fileName, object objSave, Type type)
        {
            XMLHandler.SaveObjectToXml(fileName, objSave, type);
        }

        /// <summary>
        /// The byte order mark the serializer puts first is left out: the encryption takes single-byte text.
        /// </summary>
        public void SerializeObjectAndEncrypt(object objSave, string fileName)
        {
            var xml = XMLHandler.SerializeObject(objSave).TrimStart('\uFEFF');
            File.WriteAllText(fileName, ConversionWrapper.ConversionDllWrapper.Convert(xml, true));
        }
    }
}
