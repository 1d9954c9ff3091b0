/*
 * Converts objects to and from JSON text with the data contract JSON serializer. The readers take
 * the serializer's type from a fresh instance of T, and the writer takes it from the object's
 * runtime type.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Utility
{
    public static class Json
    {
        /// <summary>
        /// T needs a public parameterless constructor, or Activator throws. The stream is read from
        /// its current position and closed afterwards, so the caller can't reuse it.
        /// </summary>
        public static T Deserialize<T>(MemoryStream memoryStrm)
        {
            var deserialized = Activator.CreateInstance<T>();
            var ser = new DataContractJsonSerializer(deserialized.GetType());
            deserialized = (T)ser.ReadObject(memoryStrm);
            memoryStrm.Close();
            memoryStrm.Dispose();
            return deserialized;
        }

        public static T Deserialize<T>(string json)
        {
            var deserialized = Activator.CreateInstance<T>();
            var ser = new DataContractJsonSerializer(deserialized.GetType());
            var memoryStrm = new MemoryStream(Encoding.Unicode.GetBytes(json));
            deserialized = (T)ser.ReadObject(memoryStrm);
            memoryStrm.Close();
            memoryStrm.Dispose();
            return deserialized;
        }

        public static string Serialize<T>(T obj)
        {
            // A null obj throws here, because its runtime type is read.
            var serializer = new DataContractJsonSerializer(obj.GetType());
            using (var memoryStream = new MemoryStream())
            {
                serializer.WriteObject(memoryStream, obj);
                // The bytes are UTF-8, so they are decoded as UTF-8.
                var retVal = Encoding.UTF8.GetString(memoryStream.ToArray());
                memoryStream.Dispose();
                return retVal;
            }
        }
    }
}
