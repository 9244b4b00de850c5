/*
 * Pairs a department Kodu string with a Name string, both null until set.
 */
namespace RalraVex.Service.ViewModels
{
    public class Department
    {
        public string Kodu { get; set; }

        public string Name { get; set; }
    }
}
