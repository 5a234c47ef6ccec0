/*
 * Serializes any object to XML text with an XmlSerializer built for the object's runtime type.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace MELSALIO.FXM.UtilityLib
{
    public static class FxmXmlSerializer
    {
        /// <summary>
        /// Gets the XML text of the object, without declaration and namespaces
        /// </summary>
        public static string Serialize(object value)
        {
            var namespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to no namespace stops the serializer from writing the
            // default xsi and xsd declarations.
            namespaces.Add("", "");
            var text = new StringWriter();
            // The writer is disposed before the text is read, which flushes what it buffered.
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                new XmlSerializer(value.GetType()).Serialize(writer, value, namespaces);
            }
            return text.ToString();
        }
    }
}
