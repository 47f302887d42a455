/*
 * Loads the embedded parameters.xml resource for each new instance and exposes every Parameter
 * element at any depth, evaluated lazily over the loaded document.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Reflection;

namespace TechnicianTool.Core.Structure
{
    public class XmlStructure
    {
        public XmlStructure()
        {
            var assembly = typeof(XmlStructure).GetTypeInfo().Assembly;
            var stream = assembly.GetManifestResourceStream("TechnicianTool.Core.parameters.xml");
            XDocument doc = XDocument.Load(stream);

            this.ParameterElements = doc.Descendants("Parameter");
        }

        public IEnumerable<XElement> ParameterElements { get; private set; }

    }
}
