using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace FileHandler.XML
{
    /// <summary>
    /// Static helpers that turn objects into XML text and back. The text is always encoded as UTF-8
    /// bytes, and can be read from files, streams, embedded resources or Rijndael-encrypted files.
    /// </summary>
    [XmlRoot("SettingsList", IsNullable = false)]
    public static class XMLHandler
    {
        private static StreamWriter _streamWriter;

        /// <summary>
        /// Serializes an object to string using the given type.
        /// </summary>
        /// <param name="objectToSerialize">The object to be serialized.</param>
        /// <param name="type">The type used for serialization.</param>
        /// <returns>The serialized string.</returns>

        public static string SerializeObject(object objectToSerialize, Type type)
        {
            XmlSerializer serializer;
            XmlTextWriter textWriter;
            string returnString;
            MemoryStream memoryStream;

            // Every failure, including I/O and type errors, reaches the caller as a
            // SerializationException that carries only the original message.
            try
            {
                memoryStream = new MemoryStream();

                serializer = new XmlSerializer(type);

                // Encoding.UTF8 makes the writer emit the UTF-8 preamble before the XML
                // declaration.
                textWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);

                textWriter.Formatting = Formatting.Indented;

                serializer.Serialize(textWriter, objectToSerialize, null);

                memoryStream = (MemoryStream)textWriter.BaseStream;

                if (memoryStream != null) returnString = ConvertByteArrayToString(memoryStream.ToArray());
                else returnString = null;

                return returnString;
            }
            catch (Exception ex)
            {
                throw new SerializationException(ex.Message);
            }
        }

        /// <summary>
        /// Serializes an object to string.
        /// </summary>
        /// <param name="objectToSerialize">The object to be serialized</param>
        /// <returns>The serialized string.</returns>
        public static string SerializeObject(object objectToSerialize)
        {
            // Throws NullReferenceException when objectToSerialize is null, because the runtime
            // type is needed.
            return SerializeObject(objectToSerialize, objectToSerialize.GetType());
        }

        /// <summary>
        /// Deserialize an object from a serialized string.
        /// </summary>
        /// <param name="serializedString">The serialized string to be de-serialized.</param>
        /// <param name="type">The type of object to deserialize.</param>
        /// <returns>The de-serialized object.</returns>

        public static object DeserializeObject(string serializedString, Type type)
        {
            XmlSerializer serializer;
            MemoryStream memoryStream;

            serializer = new XmlSerializer(type);

            memoryStream = new MemoryStream(ConvertStringToByteArray(serializedString));

            // Malformed XML, or a root element that does not match the type, surfaces as
            // InvalidOperationException from XmlSerializer.
            return serializer.Deserialize(memoryStream);
        }

        /// <summary>
        /// Returns true if the stream can be deserialized as type. Otherwise returns false.
        /// </summary>
        /// <param name="fileStream"></param>
        /// <param name="objType"></param>
        /// <returns></returns>
        public static bool CanDeserialize(Stream fileStream, Type objType)
        {
            XmlTextReader reader = new XmlTextReader(fileStream);
            var serializer = new XmlSerializer(objType);

            try	
	        {	        
                // Checks only that the root element fits the type; the rest of the document is not
                // validated. The stream position moves, and any read error gives false.
                return serializer.CanDeserialize(reader);
	        }
	        catch (Exception)
	        {		        
                return false;
	        }

        }
        /// <summary>
        /// Deserialize from a file into a given type
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static object Load(string filename, Type type)
        {
            object result = null;
            if (File.Exists(filename))
            {
                FileInfo fileInfo = new FileInfo(filename);
                // A zero-length file throws, while a missing file only logs and returns null.
                // Callers must handle both outcomes.
                if (fileInfo.Length != 0)
                {
                    try
                    {
                        using (StreamReader streamReader = new StreamReader(filename))
                        {
                            result = ReadObject(streamReader, type);
                        }
                    }
                    catch (IOException ex)
                    {
                        // Callers receive a new IOException carrying only the message.
                        throw new IOException(ex.Message);
                    }
                }
                else
                {
                    throw new IOException($"The details file is an invalid file size. File {filename} not loaded");
                }
            }
            else
            {
                Console.WriteLine("Details file not found" + filename);
            }
            return result;
        }

        public static object LoadFromStream(Stream fileStream, Type type)
        {
            object result;
            try
            {
                // Disposing the reader also closes the caller's stream.
                using (StreamReader streamReader = new StreamReader(fileStream))
                {
                    result = ReadObject(streamReader, type);
                }
            }
            catch (IOException ex)
            {
                throw new IOException(ex.Message);
            }
            return result;
        }

        public static object LoadFromAssembly(string manifestResourceName, Type type)
        {
            // Resources are looked up in the assembly that called this method, not in this
            // library.
            Assembly assembly = Assembly.GetCallingAssembly();
            if (assembly == null)
            {
                return null;
            }
            Stream manifestResourceStream = assembly.GetManifestResourceStream(manifestResourceName);
            if (manifestResourceStream == null)
            {
                return null;
            }
            object result;
            using (StreamReader streamReader = new StreamReader(manifestResourceStream))
            {
                result = ReadObject(streamReader, type);
            }
            return result;
        }

        /// <summary>
        /// Loads an embedded file given the Manifest resource name and assigns the value to the type
        /// </summary>
        /// <param name="manifestResourceName">A string containing the manifest resource name.  This will be whatever the resource name is when
        /// it was added to the assembly.</param>
        /// <param name="type">the type that will be deserialized from the file resource and returned.</param>
        /// <returns>An instance of the specified type that was deserialized from file.</returns>
        /// <remarks></remarks>
        public static object LoadFromExecutingAssembly(string manifestResourceName, Type type)
        {
            // GetEntryAssembly is null when there is no managed entry point, and then null is
            // returned.
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly == null)
            {
                return null;
            }
            Stream manifestResourceStream = entryAssembly.GetManifestResourceStream(manifestResourceName);
            if (manifestResourceStream == null)
            {
                return null;
            }
            object result;
            using (StreamReader streamReader = new StreamReader(manifestResourceStream))
            {
                result = ReadObject(streamReader, type);
            }
            return result;
        }

        /// <summary>
        /// Loads an embedded file from the named assembly given the resource name and assigns the value to the type
        /// </summary>
        /// <param name="assemblyName">The name of the assembly holding the resource.</param>
        /// <param name="resourceFileName">The manifest resource name of the embedded file.</param>
        /// <param name="pType">the type that will be deserialized from the file resource and returned.</param>
        /// <returns>An instance of the specified type that was deserialized from file.</returns>
        /// <remarks></remarks>
        public static object LoadFromAssembly(string assemblyName, string resourceFileName, Type pType)
        {
            // An empty resource returns this bare object, not null. Callers that cast the result
            // must allow for it.
            object rResult = new object();
            Assembly ri_Assy = Assembly.Load(assemblyName);
            if (ri_Assy is null)
            {
                return null;
            }
            Stream ro_Stream = ri_Assy.GetManifestResourceStream(resourceFileName);
            if (ro_Stream is null)
            {
                return null;
            }
            StreamReader ro_TextStreamReader = new StreamReader(ro_Stream);

            try
            {
                string s_TempXML = ro_TextStreamReader.ReadToEnd();
                if (s_TempXML.Length > 0)
                {
                    rResult = DeserializeObject(s_TempXML, pType);
                }

            }
            finally
            {
                // Disposing the reader also closes the resource stream.
                if (!(ro_TextStreamReader is null))
                {
                    ro_TextStreamReader.Dispose();
                }
            }
            return rResult;
        }

        /// <summary>
        /// Serialize an object to a file.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="objSave"></param>
        /// <exception cref="IOException">Thrown when an error occurs during the write operation.</exception>
        /// <exception cref="UnauthorizedAccessException">Thrown when the filename parameter is a read-only file.</exception>
        /// <exception cref="ArgumentException">Thrown when the filename is in an invalid format.</exception>
        /// <exception cref="SerializationException">Thrown if there are any errors during the serialization process (for example the specified type is not serializable).</exception>
        public static void SaveObjectToXml(string fileName, object objSave)
        {
            try
            {
                // Serializing before the file is opened means a serialization error never creates
                // or truncates the target file.
                string strXML = SerializeObject(objSave);

                using (_streamWriter = new StreamWriter(fileName))
                {
                    _streamWriter.Write(strXML);
                }
                AddAccessRightToFolder(fileName);
            }
            catch (IOException ex)
            {
                throw new IOException(ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new IOException(ex.Message);
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException(ex.Message);
            }
            catch (SerializationException ex)
            {
                throw new SerializationException(ex.Message);
            }
        }

        /// <summary>
        /// Serialize an object to a file.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="objSave"></param>
        /// <param name="type"></param>
        /// <exception cref="IOException">Thrown when an error occurs during the write operation.</exception>
        /// <exception cref="UnauthorizedAccessException">Thrown when the filename parameter is a read-only file.</exception>
        /// <exception cref="ArgumentException">Thrown when the filename is in an invalid format.</exception>
        /// <exception cref="SerializationException">Thrown if there are any errors during the serialization process (for example the specified type is not serializable).</exception>
        public static void SaveObjectToXml(string fileName, object objSave, Type type)
        {
            try
            {
                // Serializing before the file is opened means a serialization error never creates
                // or truncates the target file.
                string strXML = SerializeObject(objSave, type);

                using (_streamWriter = new StreamWriter(fileName))
                {
                    _streamWriter.Write(strXML);
                }
                AddAccessRightToFolder(fileName);
            }
            catch (IOException ex)
            {
                throw new IOException(ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new IOException(ex.Message);
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException(ex.Message);
            }
            catch (SerializationException ex)
            {
                throw new SerializationException(ex.Message);
            }
        }

        /// <summary>
        /// Serializes the object and encrypts it using a Rijndael algorithm.
        /// </summary>
        /// <param name="filename">Name of the file.</param>
        /// <param name="itemToSave">The item to save.</param>
        /// <param name="key">The key.</param>
        /// <param name="initializationVector">The initialization vector.</param>
        /// <returns>True if save operation was a success else false.</returns>
        /// <remarks></remarks>
        public static bool SaveAndEncrypt(string filename, object itemToSave, string key, string initializationVector)
        {
            System.Security.Cryptography.RijndaelManaged rjd = null;

            using (FileStream fs = File.Open(filename, FileMode.Create))
            {
                var theXML = SerializeObject(itemToSave);
                rjd = new System.Security.Cryptography.RijndaelManaged();
                // The key and IV are the raw ASCII bytes of the strings. Rijndael accepts 16, 24
                // or 32 key bytes and a 16-byte IV by default, and other lengths throw
                // CryptographicException. For example, a 32-character key gives a 256-bit key.
                rjd.Key = System.Text.Encoding.ASCII.GetBytes(key);
                rjd.IV = System.Text.Encoding.ASCII.GetBytes(initializationVector);

                using (System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(fs, rjd.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
                {
                    // The writer is disposed first, which flushes it and then closes the
                    // CryptoStream. That writes the final padded block; with another order the
                    // file is left short.
                    using (StreamWriter sw = new StreamWriter(cs))
                    {
                        // WriteLine adds a line break after the XML, which comes back as trailing
                        // whitespace when decrypted.
                        sw.WriteLine(theXML);
                    }
                }
            }

            // Always true. Failures arrive as exceptions instead.
            return true;
        }

        /// <summary>
        /// Decrypts the file and parses back to object.
        /// </summary>
        /// <param name="filename">Name of the file.</param>
        /// <param name="objectType">Type of the restored object.</param>
        /// <param name="key">The key used to encrypt the file.</param>
        /// <param name="initializationVector">The initialization vector used to encrypt the file.</param>
        /// <returns></returns>
        public static object LoadAndDecrypt(string filename, Type objectType, string key, string initializationVector)
        {
            object result;
            using (FileStream fs = File.Open(filename, FileMode.OpenOrCreate))
            {
                System.Security.Cryptography.RijndaelManaged rjd = new System.Security.Cryptography.RijndaelManaged();
                // The key and IV must be the same strings given to SaveAndEncrypt. A wrong key
                // usually shows up as a CryptographicException about padding while reading.
                rjd.IV = System.Text.Encoding.ASCII.GetBytes(initializationVector);
                rjd.Key = System.Text.Encoding.ASCII.GetBytes(key);

                using (System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(fs, rjd.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Read))
                {
                    using (StreamReader sr = new StreamReader(cs))
                    {

                        string theXML = sr.ReadToEnd();
                        result = DeserializeObject(theXML, objectType);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Adds an access rule to the folder so we get rights to delete it from Windows Explorer.
        /// </summary>
        /// <param name="fullPath"></param>
        private static void AddAccessRightToFolder(string fullPath)
        {
            System.Security.AccessControl.DirectorySecurity ds;
            DirectoryInfo d = new DirectoryInfo(fullPath);
            try
            {
                ds = d.GetAccessControl();
            }
            catch (PlatformNotSupportedException)
            {
                return; // No Windows access rules here: the file stays as written.
            }
            // Grants the current user full control. Inheritance reaches direct child files and
            // folders only, because NoPropagateInherit stops it going deeper.
            ds.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(System.Security.Principal.WindowsIdentity.GetCurrent().User, System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.InheritanceFlags.ObjectInherit | System.Security.AccessControl.InheritanceFlags.ContainerInherit, System.Security.AccessControl.PropagationFlags.NoPropagateInherit, System.Security.AccessControl.AccessControlType.Allow));
            d.SetAccessControl(ds);
        }

        /// <summary>
        /// Convert a byte array to a string.
        /// </summary>
        /// <param name="byteArray">The byte array to convert.</param>
        /// <returns>The converted string.</returns>
        private static string ConvertByteArrayToString(byte[] byteArray)
        {
            // Convert byte array to a string.
            UTF8Encoding encoding;
            string returnString; // The constructed string.

            encoding = new UTF8Encoding();

            returnString = encoding.GetString(byteArray, 0, byteArray.Length);

            return returnString;
        }

        /// <summary>
        /// Convert a string to a byte array.
        /// </summary>
        /// <param name="xmlString">The string to convert.</param>
        /// <returns>The converted byte array.</returns>
        private static byte[] ConvertStringToByteArray(string xmlString)
        {
            // Convert string to a byte array.
            UTF8Encoding encoding;
            byte[] byteArray; // The constructed byte array.

            encoding = new UTF8Encoding();

            byteArray = encoding.GetBytes(xmlString);

            return byteArray;
        }

        /// <summary>
        /// Given a type, reads the file stream object and returns the intance of the type deserialized from the file stream.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="typeToRead"></param>
        /// <returns></returns>
        private static object ReadObject(StreamReader reader, Type typeToRead)
        {
            string tempXML = reader.ReadToEnd();
            // Empty content gives null instead of a deserializer exception.
            if (tempXML.Length > 0)
            {
                return DeserializeObject(tempXML, typeToRead);
            }
            return null;
        }
    }
}
