/*
 * Contract for picking a video asynchronously, with the result delivered as a string.
 */
using System.Threading.Tasks;

namespace FormsVideoLibrary
{
    public interface IVideoPicker
    {
        Task<string> GetVideoFileAsync();
    }
}
