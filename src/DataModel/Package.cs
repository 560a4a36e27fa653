/*
 * A container with no members of its own; its XML element is named Package.
 */
namespace Norlevex.DataModel
{
    public class Package : Container
    {
    }
}
