/*
 * Exposes change and editability flags plus asynchronous Undo and Apply operations.
 */
namespace Norlevex.Launcher.ViewModels
{
    using System.Threading.Tasks;

    public interface ITrackChanges
    {
        bool IsChanged { get; }

        bool CanChange { get; }

        Task Undo();

        Task Apply();
    }
}
