/*
 * Row shape for MPOS_OdemeTurleri, with three string columns per row.
 */
namespace RalraVex.Data.Model
{
    public partial class MPOS_OdemeTurleri_Result
    {
        public string ODEMETURU { get; set; }
        public string ODEMEADI { get; set; }
        public string DEPT { get; set; }
    }
}
