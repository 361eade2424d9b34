/*
 * Declares an XElement subclass for the XML Schema anyType, with missing doc-comment warning 1591
 * switched off around it.
 */
#pragma warning disable 1591

namespace LiquidXmlObjects.NGGatewayConfigSchema
{
	namespace Xs
	{
		
		[global::LiquidTechnologies.XmlObjects.Attribution.LxSimpleComplexTypeDefinitionAttribute("anyType", "http://www.w3.org/2001/XMLSchema")]
		public class AnyTypeCt : global::System.Xml.Linq.XElement
		{
			/// <summary>
			/// Each new instance is an empty element with that fixed anyType name.
			/// </summary>
			public AnyTypeCt()
				: base(global::System.Xml.Linq.XName.Get("anyType", "http://www.w3.org/2001/XMLSchema")) {}
		}



	}
}

#pragma warning restore 1591
