/*
 * An XML text reader that reports an empty namespace URI for every node, so consumers see every
 * name as having no namespace.
 */
using System.IO;
using System.Xml;

namespace ValvoZa.Mind
{
    public class IgnoreNamespaceXmlTextReader : XmlTextReader
    {
        public IgnoreNamespaceXmlTextReader(TextReader reader)
            : base(reader)
        { }
        public IgnoreNamespaceXmlTextReader(Stream stream)
            : base(stream)
        { }

        public override string NamespaceURI { get { return ""; } }
    }
}
