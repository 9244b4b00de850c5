/*
 * Row shape for MPOS_GarsonGrupYetki. YETKIVAR is a nullable int, not a bool.
 */
namespace RalraVex.Data.Model
{
    using System;
    
    public partial class MPOS_GarsonGrupYetki_Result
    {
        public int GYETKIID { get; set; }
        public Nullable<int> GGRUPID { get; set; }
        public string ISLEMADI { get; set; }
        public Nullable<int> YETKIVAR { get; set; }
    }
}
