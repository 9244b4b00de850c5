/*
 * Row shape for MPOS_DepartmanList, made of two string columns, KODU and ADI.
 */
namespace RalraVex.Data.Model
{
    public partial class MPOS_DepartmanList_Result
    {
        public string KODU { get; set; }
        public string ADI { get; set; }
    }
}
