/*
 * Pairs a file Name with a Path, both plain strings that start as null.
 */
namespace RalraVex.Service.ViewModels
{
    public class FileViewModel
    {
        public string Name { get; set; }

        public string Path { get; set; }
    }
}
