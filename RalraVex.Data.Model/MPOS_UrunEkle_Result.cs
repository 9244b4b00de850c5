/*
 * Row shape for MPOS_UrunEkle: a non-nullable FISCOUNTER and a MASANO string.
 */
namespace RalraVex.Data.Model
{
    public partial class MPOS_UrunEkle_Result
    {
        public int FISCOUNTER { get; set; }
        public string MASANO { get; set; }
    }
}
