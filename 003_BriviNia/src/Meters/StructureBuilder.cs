/*
 * Converts an in-memory MemoryStructure tree into an XML export document. CreateXmlStructure
 * builds the fixed frame: a PROFITEST_M root holding DATABASE, then empty SEQUENCES and METADATA
 * elements. It fills DATABASE by calling CreateXmlNode for each top-level memory node.
 * CreateXmlNode recurses through child nodes, so the XML nesting mirrors the memory tree, and it
 * maps each node's parameters to attributes through parameter names built from the node type. Both
 * methods return null on any exception instead of throwing, and a node that fails is left out
 * while its siblings are still exported.
 */
using System;
using System.Xml;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
  /// <summary>
  /// Klasa do generowania pliku odpowiedzi o jednym z typow EXPORT_DATA
  /// </summary>
  public class StructureBuilder
  {
    public StructureBuilder()
    { }

    /// <summary>
    /// Metoda do tworzenia xmla na podstawie wewnetrznej reprezentacji pamieci
    /// </summary>
    /// <param name="structure"></param>
    /// <returns></returns>
    public XmlDocument CreateXmlStructure(MemoryStructure structure)
    {
      try
      {
        XmlDocument document = new XmlDocument();

        // The declaration reads version 1.0, encoding UTF-8, standalone yes.
        XmlDeclaration xmlDeclaration = document.CreateXmlDeclaration("1.0", "UTF-8", "yes");

        XmlNode root = document.AppendChild(document.CreateElement("PROFITEST_M"));

        // The root is appended first and the declaration is then inserted before it, so the
        // declaration ends up as the document's first node.
        document.InsertBefore(xmlDeclaration, document.DocumentElement);

        XmlNode databaseElement = root.AppendChild(document.CreateElement("DATABASE"));

        foreach (MemoryNode memoryNode in structure.MemoryNodes)
        {
          XmlNode newNode = CreateXmlNode(document, memoryNode);
          // A null result means that subtree threw during conversion; it is skipped rather than
          // aborting the export.
          if (newNode != null)
          {
            databaseElement.AppendChild(newNode);
          }
        }

        // A structure with no top-level nodes gives null, just as any exception does, so the
        // return value alone does not separate an empty memory from a failure.
        if (structure.MemoryNodes.Count == 0)
        {
          return null;
        }

        // Final layout is
        // <PROFITEST_M><DATABASE>...</DATABASE><SEQUENCES/><METADATA/></PROFITEST_M>; only
        // DATABASE receives content.
        root.AppendChild(document.CreateNode(XmlNodeType.Element, "SEQUENCES", ""));
        root.AppendChild(document.CreateNode(XmlNodeType.Element, "METADATA", ""));
        return document;
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Metoda do tworzenia wezlow XML na podstawie wewnetrznej reprezentacji pamieci
    /// </summary>
    /// <param name="document"></param>
    /// <param name="memoryNode"></param>
    /// <returns></returns>
    private XmlNode CreateXmlNode(XmlDocument document, MemoryNode memoryNode)
    {
      try
      {
        // The element name is the upper-cased enum name, e.g. NodeType.Circuit gives <CIRCUIT>.
        XmlNode nodeToReturn = document.CreateElement(memoryNode.NodeType.ToString().ToUpper());


        //set node Name
        string nameOfidParameter = memoryNode.NodeType.ToString() + "_Id";
        // Parameter keys are found by name: a Circuit node looks for NodeParameter members named
        // exactly "Circuit_Id" and "Circuit_Name". Enum.IsDefined matches case-sensitively, so a
        // type without such members gets neither attribute.
        string nameOfnameParameter = memoryNode.NodeType.ToString() + "_Name";

        if (Enum.IsDefined(typeof(MemoryStructure.NodeParameter), nameOfidParameter))
        {
          MemoryStructure.NodeParameter Id = (MemoryStructure.NodeParameter)Enum.Parse(typeof(MemoryStructure.NodeParameter), nameOfidParameter);

          
          // Both branches set "id" from the same parameter, so every node type whose id parameter
          // is present gets the attribute, including Circuit, Building, Customer and RCD.
          if (memoryNode.NodeParameters.ContainsKey(Id) && memoryNode.NodeType != MemoryStructure.NodeType.Circuit
                                                        && memoryNode.NodeType != MemoryStructure.NodeType.Building 
                                                        && memoryNode.NodeType != MemoryStructure.NodeType.Customer 
                                                        && memoryNode.NodeType != MemoryStructure.NodeType.RCD 
                                                        )
            ((XmlElement)nodeToReturn).SetAttribute("id", memoryNode.NodeParameters[Id]);
          else if (memoryNode.NodeParameters.ContainsKey(Id))
            ((XmlElement)nodeToReturn).SetAttribute("id", memoryNode.NodeParameters[Id]);
        }

        if (Enum.IsDefined(typeof(MemoryStructure.NodeParameter), nameOfnameParameter))
        {
          MemoryStructure.NodeParameter name = (MemoryStructure.NodeParameter)Enum.Parse(typeof(MemoryStructure.NodeParameter), nameOfnameParameter);

          // The name parameter becomes the "txt" attribute. Missing parameters leave an attribute
          // out rather than writing it empty.
          if (memoryNode.NodeParameters.ContainsKey(name))
            ((XmlElement)nodeToReturn).SetAttribute("txt", memoryNode.NodeParameters[name]); 
        }

        //set ather special parameters
        switch (memoryNode.NodeType)
        {
          // Each case copies only the parameters present. Attribute names are shared across types:
          // "nominalcurrent", for example, comes from RCD_NominalCurrent, Circuit_NominalCurrent
          // or Machine_NominalCurrent depending on the node.
          case MemoryStructure.NodeType.RCD:
            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.RCD_Characteristic))
              ((XmlElement)nodeToReturn).SetAttribute("characteristic", memoryNode.NodeParameters[MemoryStructure.NodeParameter.RCD_Characteristic]);

            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.RCD_NominalCurrent))
              ((XmlElement)nodeToReturn).SetAttribute("nominalcurrent", memoryNode.NodeParameters[MemoryStructure.NodeParameter.RCD_NominalCurrent]);

            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.RCD_NominalFaultCurrent))
              ((XmlElement)nodeToReturn).SetAttribute("nominalfaultcurrent", memoryNode.NodeParameters[MemoryStructure.NodeParameter.RCD_NominalFaultCurrent]);

            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.RCD_Type))
              ((XmlElement)nodeToReturn).SetAttribute("type", memoryNode.NodeParameters[MemoryStructure.NodeParameter.RCD_Type]);

            break;
          case MemoryStructure.NodeType.Circuit:
            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.Circuit_Characteristic))
              ((XmlElement)nodeToReturn).SetAttribute("characteristic", memoryNode.NodeParameters[MemoryStructure.NodeParameter.Circuit_Characteristic]);

            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.Circuit_CrossSection))
              ((XmlElement)nodeToReturn).SetAttribute("crosssection", memoryNode.NodeParameters[MemoryStructure.NodeParameter.Circuit_CrossSection]);

            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.Circuit_NominalCurrent))
              ((XmlElement)nodeToReturn).SetAttribute("nominalcurrent", memoryNode.NodeParameters[MemoryStructure.NodeParameter.Circuit_NominalCurrent]);

            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.Circuit_NumberOfConduction))
              ((XmlElement)nodeToReturn).SetAttribute("numberofconduction", memoryNode.NodeParameters[MemoryStructure.NodeParameter.Circuit_NumberOfConduction]);

            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.Circuit_TypeOfConduction))
              ((XmlElement)nodeToReturn).SetAttribute("typeofconduction", memoryNode.NodeParameters[MemoryStructure.NodeParameter.Circuit_TypeOfConduction]);
            break;
          // Machine keeps wire data under WireCount and WireType but writes them as
          // "numberofconduction" and "typeofconduction", the same attributes Circuit uses. Its
          // cross-section key is spelled Machine_Crosssection.
          case MemoryStructure.NodeType.Machine:
            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.Machine_Characteristic))
              ((XmlElement)nodeToReturn).SetAttribute("characteristic", memoryNode.NodeParameters[MemoryStructure.NodeParameter.Machine_Characteristic]);

            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.Machine_Crosssection))
              ((XmlElement)nodeToReturn).SetAttribute("crosssection", memoryNode.NodeParameters[MemoryStructure.NodeParameter.Machine_Crosssection]);

            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.Machine_WireCount))
              ((XmlElement)nodeToReturn).SetAttribute("numberofconduction", memoryNode.NodeParameters[MemoryStructure.NodeParameter.Machine_WireCount]);

            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.Machine_WireType))
              ((XmlElement)nodeToReturn).SetAttribute("typeofconduction", memoryNode.NodeParameters[MemoryStructure.NodeParameter.Machine_WireType]);

            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.Machine_NominalCurrent))
              ((XmlElement)nodeToReturn).SetAttribute("nominalcurrent", memoryNode.NodeParameters[MemoryStructure.NodeParameter.Machine_NominalCurrent]);

            break;
          case MemoryStructure.NodeType.ElectricalEquipment:
            // The equipment type is written as "type" and the conduction type as
            // "typeofconduction", the attributes the Profitest parsers read them from.
            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.ElectricalEquipment_Type))
              ((XmlElement)nodeToReturn).SetAttribute("type", memoryNode.NodeParameters[MemoryStructure.NodeParameter.ElectricalEquipment_Type]);

            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.ElectricalEquipment_CrossSection))
              ((XmlElement)nodeToReturn).SetAttribute("crosssection", memoryNode.NodeParameters[MemoryStructure.NodeParameter.ElectricalEquipment_CrossSection]);

            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.ElectricalEquipment_ConductionType))
              ((XmlElement)nodeToReturn).SetAttribute("typeofconduction", memoryNode.NodeParameters[MemoryStructure.NodeParameter.ElectricalEquipment_ConductionType]);

            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.ElectricalEquipment_WireCount))
              ((XmlElement)nodeToReturn).SetAttribute("numberofconduction", memoryNode.NodeParameters[MemoryStructure.NodeParameter.ElectricalEquipment_WireCount]);

            // Node types with no case here, such as Building or Customer, carry only the id and
            // txt attributes.
            break;
        }

        // Depth-first recursion: children are appended in ChildNodes order. A child whose
        // conversion throws is dropped with its whole subtree, while its siblings stay.
        foreach (MemoryNode child in memoryNode.ChildNodes)
        {
          XmlNode newChildNode = CreateXmlNode(document, child);
          if (newChildNode != null)
            nodeToReturn.AppendChild(newChildNode);
        }

        return nodeToReturn;
      }
      catch (Exception)
      {
        // Any exception at this level discards this node together with the children already built
        // under it.
        return null;
      }
    }
  }
}
