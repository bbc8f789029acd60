using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Daldevel.Utils
{
    public static class SerializationUtils
    {
        /// <summary>
        /// Reads an object from its XML; empty text gives a new object. Text that cannot be read
        /// throws, or gives null when <paramref name="silent"/> is set.
        /// </summary>
        public static T LoadObjectFromString<T>(string xml, bool silent)
            where T : new()
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                return new T();
            }

            try
            {
                using (var reader = new StringReader(xml))
                {
                    return (T)Serializer<T>.Instance.Deserialize(reader);
                }
            }
            catch (Exception exception) when (silent && (exception is InvalidOperationException || exception is XmlException))
            {
                return default;
            }
        }

        /// <summary>
        /// One serializer a type. The (Type, Type[]) constructor is used because the one-argument
        /// constructor looks for a pre-built assembly when a type names one.
        /// </summary>
        private static class Serializer<T>
        {
            public static readonly XmlSerializer Instance = new XmlSerializer(typeof(T), Array.Empty<Type>());
        }
    }
}
