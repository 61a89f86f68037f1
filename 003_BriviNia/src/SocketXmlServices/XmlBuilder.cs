/*
 * Serialises a command and its parameters into a UTF-8 XML frame and returns it as a new
 * MemoryStream each time Stream is read. The root is FileFrame when File is set and XmlFrame
 * otherwise. It holds a Command element and one element per parameter, each with its text in a
 * value attribute. The root also records its own byte length and, for file frames, the file's
 * length, both as 12-digit zero-padded numbers.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Text;

namespace SocketXmlServices
{
    public class XmlBuilder
    {
        private FileStream _file;
        private Dictionary<string, string> _parameters;
        private string _command;
        private int _bufferSize = 1024;

        public XmlBuilder()
        {
            _parameters = new Dictionary<string, string>();
        }

        public int BufferSize
        {
            get { return _bufferSize; }
            set { _bufferSize = value; }
        }

        public System.IO.FileStream File
        {
            get { return _file; }
            set { _file = value; }
        }

        public Dictionary<string, string> Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        public string Command
        {
            get { return _command; }
            set { _command = value; }
        }

        public MemoryStream Stream
        {
            get
            {
                XmlDocument doc = new XmlDocument();
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                XmlNode frame;
                if (_file != null)
                {
                    frame = doc.AppendChild(doc.CreateElement("FileFrame"));
                }
                else
                {
                    frame = doc.AppendChild(doc.CreateElement("XmlFrame"));
                }
                doc.InsertBefore(xmldecl, doc.DocumentElement);
                ((XmlElement)frame.AppendChild(doc.CreateElement("Command"))).SetAttribute("value", _command);
                foreach (KeyValuePair<string, string> kvp in _parameters)
                {
                    // Parameter keys become element names, so a key that is not a valid XML name
                    // makes CreateElement throw.
                    XmlElement e = (XmlElement)frame.AppendChild(doc.CreateElement(kvp.Key.ToString()));
                    if (kvp.Value != null)
                    {
                        e.SetAttribute("value", kvp.Value.ToString());
                    }
                    else
                    {
                        e.SetAttribute("value", "");
                    }
                }
                // A placeholder of twelve zeros reserves the attribute's final width, so measuring
                // the document with it in place gives the same byte count as the finished
                // document.
                String tmp = "000000000000";
                ((XmlElement)frame).SetAttribute("length", tmp);
                if (_file != null)
                {
                    tmp = "000000000000" + _file.Length.ToString();
                    // Pads to twelve digits by prefixing zeros and keeping the last twelve
                    // characters: a 2048-byte file gives 000000002048. Only the length is written,
                    // not the file's content.
                    tmp = tmp.Substring(tmp.Length - 12, 12);
                    ((XmlElement)frame).SetAttribute("fileLength", tmp);
                }
                // Counts the UTF-8 bytes of InnerXml, declaration included. For example, 345 bytes
                // becomes 000000000345, and because it replaces a placeholder of the same width
                // the count stays exact.
                tmp = System.Text.Encoding.UTF8.GetBytes(doc.InnerXml.ToString()).Length.ToString();
                tmp = "000000000000" + tmp;
                tmp = tmp.Substring(tmp.Length - 12, 12);
                ((XmlElement)frame).SetAttribute("length", tmp);
                return new MemoryStream(System.Text.Encoding.UTF8.GetBytes(doc.InnerXml.ToString()));
            }
        }

    }
}
