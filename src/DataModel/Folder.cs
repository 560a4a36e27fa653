/*
 * A container with no members of its own; its XML element is named Folder.
 */
namespace Norlevex.DataModel
{
    public class Folder : Container
    {
    }
}
