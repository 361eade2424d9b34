// Stand-in for the XML-binding runtime (namespace LiquidTechnologies.XmlObjects) that the generated
// classes of LiquidXmlObjects.NGGatewayConfigSchema(R2) derive from and are annotated with. No registry serves that runtime.
// Nothing in the project reads or writes XML text through it, so it declares only the base class,
// the attribute classes, their enums and the namespaces that the generated files name.
namespace LiquidTechnologies.XmlObjects
{
    public abstract class LxBase { }
}
namespace LiquidTechnologies.XmlObjects.Attribution
{
    public enum ElementScopeType { GlobalElement, LocalElement, Local, EmbeddedElement, LxLocal }
    public enum LxValueType { Value, Optional, Simple, SimpleType, StringContent, @Normal }
    public enum XsdType
    {
        XsdString, XsdUnsignedByte, XsdUnsignedShort, XsdUnsignedInt, XsdDouble,
        String, NormalizedString, Byte, UnsignedByte, UnsignedShort, UnsignedInt, Int, Double,
        XsString, XsByte, XsUnsignedByte, XsUnsignedShort, XsUnsignedInt, XsInt, XsFloat, XsDouble,
        XMLSchemaDataTypeString, XMLSchemaDataTypeUnsignedByte, XMLSchemaDataTypeUnsignedShort, XMLSchemaDataTypeUnsignedInt, XMLSchemaDataTypeInt, XMLSchemaDataTypeDecimal,
        @string, @int, @unsignedByte, @unsignedShort, @unsignedInt
    }

    /// <summary>A partial class may carry the definition in more than one of its parts.</summary>
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
    public sealed class LxSimpleElementDefinitionAttribute : System.Attribute
    {
        public LxSimpleElementDefinitionAttribute(string name, string ns, ElementScopeType scope) { }
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class LxSimpleComplexTypeDefinitionAttribute : System.Attribute
    {
        public LxSimpleComplexTypeDefinitionAttribute(string name, string ns) { }
    }

    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class LxAttributeAttribute : System.Attribute
    {
        public LxAttributeAttribute(string name, string ns, LxValueType valueType, XsdType xsdType) { }
    }

    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class LxElementRefAttribute : System.Attribute
    {
        public LxElementRefAttribute(int index) { }
        public int MinOccurs { get; set; }
        public int MaxOccurs { get; set; }
    }

    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class LxElementRawAttribute : System.Attribute
    {
        public LxElementRawAttribute(int index, string name, string ns) { }
        public int MinOccurs { get; set; }
        public int MaxOccurs { get; set; }
    }

    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class LxElementValueAttribute : System.Attribute
    {
        public LxElementValueAttribute(int index, string name, string ns, LxValueType valueType, XsdType xsdType) { }
        public int MinOccurs { get; set; }
        public int MaxOccurs { get; set; }
    }
}
// Namespaces that the generated files import without naming a type from them.
namespace LiquidTechnologies.XmlObjects.Runtime { internal static class NamespaceMarker { } }
namespace LiquidTechnologies.XmlObjects.XsdAnalyser { internal static class NamespaceMarker { } }
namespace LiquidTechnologies.XmlObjects.DataBinding { internal static class NamespaceMarker { } }
namespace LiquidTechnologies.XmlObjects.UserApi { internal static class NamespaceMarker { } }
namespace LiquidTechnologies.XmlObjects.Loading { internal static class NamespaceMarker { } }
namespace LiquidTechnologies.XmlObjects.Helpers { internal static class NamespaceMarker { } }
