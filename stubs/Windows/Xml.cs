// Stand-in for the Windows Runtime platform's Windows.Data.Xml.Dom on plain .NET: a thin wrapper that hands on to System.Xml.
// Only the members the SDK calls.
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Windows.Data.Xml.Dom
{
    public interface IXmlNode
    {
        XmlNamedNodeMap Attributes { get; }
        string InnerText { get; set; }
        string NodeName { get; }
        object NodeValue { get; set; }
        IXmlNode SelectSingleNode(string xpath);
        XmlNodeList SelectNodes(string xpath);
        IXmlNode SelectSingleNodeNS(string xpath, object namespaces);
        XmlNodeList SelectNodesNS(string xpath, object namespaces);
        IXmlNode AppendChild(IXmlNode newChild);
        string GetXml();
    }

    public class XmlNode : IXmlNode
    {
        internal readonly global::System.Xml.XmlNode Native;
        internal XmlNode(global::System.Xml.XmlNode native) { Native = native; }

        /// <summary>
        /// Elements come back as XmlElement and every other node, attributes included, as a plain
        /// XmlNode in this stub, unlike Windows.Data.Xml.Dom, which hands back its own XmlAttribute
        /// and XmlText types.
        /// </summary>
        internal static IXmlNode Wrap(global::System.Xml.XmlNode node) => node switch
        {
            null => null,
            global::System.Xml.XmlElement e => new XmlElement(e),
            _ => new XmlNode(node),
        };

        public XmlNamedNodeMap Attributes => Native.Attributes == null ? null : new XmlNamedNodeMap(Native.Attributes);
        public string InnerText { get => Native.InnerText; set => Native.InnerText = value; }
        public string NodeName => Native.Name;
        public object NodeValue { get => Native.Value; set => Native.Value = value?.ToString(); }
        public IXmlNode SelectSingleNode(string xpath) => Wrap(Native.SelectSingleNode(xpath));
        public XmlNodeList SelectNodes(string xpath) => new XmlNodeList(Native.SelectNodes(xpath));
        public IXmlNode SelectSingleNodeNS(string xpath, object namespaces) => Wrap(Native.SelectSingleNode(xpath, Manager(namespaces)));
        public XmlNodeList SelectNodesNS(string xpath, object namespaces) => new XmlNodeList(Native.SelectNodes(xpath, Manager(namespaces)));
        public IXmlNode AppendChild(IXmlNode newChild) { Native.AppendChild(((XmlNode)newChild).Native); return newChild; }
        public string GetXml() => Native.OuterXml;

        /// <summary>Reads declarations such as "xmlns:m='uri' xmlns:uap='uri'".</summary>
        global::System.Xml.XmlNamespaceManager Manager(object namespaces)
        {
            var doc = Native as global::System.Xml.XmlDocument ?? Native.OwnerDocument;
            var manager = new global::System.Xml.XmlNamespaceManager(doc.NameTable);
            foreach (Match m in Regex.Matches(namespaces?.ToString() ?? "", "xmlns:(\\w+)\\s*=\\s*['\"]([^'\"]*)['\"]"))
            {
                manager.AddNamespace(m.Groups[1].Value, m.Groups[2].Value);
            }
            return manager;
        }
    }

    public sealed class XmlElement : XmlNode
    {
        internal XmlElement(global::System.Xml.XmlElement native) : base(native) { }
        global::System.Xml.XmlElement Element => (global::System.Xml.XmlElement)Native;
        public string TagName => Element.Name;
        public string GetAttribute(string attributeName) => Element.GetAttribute(attributeName);
        public void SetAttribute(string attributeName, string attributeValue) => Element.SetAttribute(attributeName, attributeValue);
    }

    public sealed class XmlDocument : XmlNode
    {
        public XmlDocument() : base(new global::System.Xml.XmlDocument()) { }
        global::System.Xml.XmlDocument Document => (global::System.Xml.XmlDocument)Native;
        public void LoadXml(string xml) => Document.LoadXml(xml);
        public XmlElement DocumentElement => Document.DocumentElement == null ? null : new XmlElement(Document.DocumentElement);
        public XmlElement CreateElement(string tagName) => new XmlElement(Document.CreateElement(tagName));
    }

    public sealed class XmlNodeList : IReadOnlyList<IXmlNode>
    {
        readonly global::System.Xml.XmlNodeList _Nodes;
        internal XmlNodeList(global::System.Xml.XmlNodeList nodes) { _Nodes = nodes; }
        public int Count => _Nodes.Count;
        public uint Length => (uint)_Nodes.Count;
        [global::System.Runtime.CompilerServices.IndexerName("At")] public IXmlNode this[int index] => XmlNode.Wrap(_Nodes[index]);
        public IXmlNode Item(uint index) => XmlNode.Wrap(_Nodes[(int)index]);
        public IEnumerator<IXmlNode> GetEnumerator() { foreach (global::System.Xml.XmlNode n in _Nodes) yield return XmlNode.Wrap(n); }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class XmlNamedNodeMap : IReadOnlyList<IXmlNode>
    {
        readonly global::System.Xml.XmlAttributeCollection _Attributes;
        internal XmlNamedNodeMap(global::System.Xml.XmlAttributeCollection attributes) { _Attributes = attributes; }
        public IXmlNode GetNamedItem(string name) => XmlNode.Wrap(_Attributes.GetNamedItem(name));
        public int Count => _Attributes.Count;
        [global::System.Runtime.CompilerServices.IndexerName("At")] public IXmlNode this[int index] => XmlNode.Wrap(_Attributes[index]);
        public IEnumerator<IXmlNode> GetEnumerator() { foreach (global::System.Xml.XmlNode n in _Attributes) yield return XmlNode.Wrap(n); }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
