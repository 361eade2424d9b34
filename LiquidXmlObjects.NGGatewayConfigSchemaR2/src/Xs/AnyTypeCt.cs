/*
 * Represents XML Schema anyType as an XElement whose name is fixed to anyType in the XSD
 * namespace.
 */
using System.Xml.Linq;
using LiquidTechnologies.XmlObjects.Attribution;

namespace LiquidXmlObjects.NGGatewayConfigSchemaR2.Xs
{
	[LxSimpleComplexTypeDefinitionAttribute("anyType", "http://www.w3.org/2001/XMLSchema")]
	public class AnyTypeCt : XElement
	{
		public AnyTypeCt() : base(XName.Get("anyType", "http://www.w3.org/2001/XMLSchema"))
		{
		}
	}
}
