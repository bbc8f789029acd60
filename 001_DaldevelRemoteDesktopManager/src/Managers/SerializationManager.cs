using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Turns objects into XML and back. The XML has no namespace declarations, so an object
    /// whose members all equal their defaults is written as an empty element.
    /// </summary>
    public static class SerializationManager
    {
        private static readonly ConcurrentDictionary<Type, XmlSerializer> Serializers = new ConcurrentDictionary<Type, XmlSerializer>();

        /// <summary>
        /// Types marked with XmlSerializerAssembly make the one-argument XmlSerializer constructor
        /// look for a pre-built assembly that does not exist; this constructor builds one.
        /// </summary>
        public static XmlSerializer GetSerializer(Type type)
            => Serializers.GetOrAdd(type, t => new XmlSerializer(t, Array.Empty<Type>()));

        public static T LoadObjectFromFile<T>(string fileName)
        {
            using var stream = File.OpenRead(fileName);
            return (T)GetSerializer(typeof(T)).Deserialize(stream);
        }

        public static T LoadObjectFromString<T>(string xml)
        {
            using var reader = new StringReader(xml);
            return (T)GetSerializer(typeof(T)).Deserialize(reader);
        }

        public static void SaveObjectToFile(object value, string fileName)
        {
            var temporaryFileName = fileName + ".tmp";
            File.WriteAllText(temporaryFileName, SaveObjectToString(value), Encoding.UTF8);
            File.Move(temporaryFileName, fileName, true);
        }

        public static string SaveObjectToString(object value)
        {
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, string.Empty);
            var builder = new StringBuilder();
            using (var writer = XmlWriter.Create(builder, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                GetSerializer(value.GetType()).Serialize(writer, value, namespaces);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Like <see cref="LoadObjectFromString{T}(string)"/>; unless <paramref name="throwOnError"/>,
        /// text that cannot be read gives the default value, and the error is logged.
        /// </summary>
        public static T LoadObjectFromString<T>(string xml, bool throwOnError)
        {
            try
            {
                return LoadObjectFromString<T>(xml);
            }
            catch (InvalidOperationException ex) when (!throwOnError)
            {
                LogManager.LogError(ex);
                return default;
            }
        }
    }
}
