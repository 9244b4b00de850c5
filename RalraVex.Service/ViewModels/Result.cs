/*
 * Reports an outcome as a Message string and an Error string.
 */
namespace RalraVex.Service.ViewModels
{
    public class Result
    {
        public string Message { get; set; }
        public string Error { get; set; }
    }
}
