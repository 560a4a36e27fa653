/*
 * Lists three validation types, Xml, Xsl and Xsd, valued 0, 1 and 2.
 */
namespace Norlevex.Launcher.ViewModels
{
    public enum ValidationTypeEnum
    {
        Xml,
        Xsl,
        Xsd
    }
}
