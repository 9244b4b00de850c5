/*
 * Row shape of eight columns. MPOS_MasaListesi_Result1 holds the same eight plus SATIRSAYI and is
 * what DBEntities.MPOS_MasaListesi returns.
 */
namespace RalraVex.Data.Model
{
    using System;
    
    public partial class MPOS_MasaListesi_Result
    {
        public string MASANO { get; set; }
        public string MASAGRUP { get; set; }
        public Nullable<int> STATU { get; set; }
        public Nullable<int> FISCOUNTER { get; set; }
        public Nullable<double> TOPLAM { get; set; }
        public Nullable<System.DateTime> ASAATI { get; set; }
        public Nullable<int> YAZCOUNT { get; set; }
        public Nullable<bool> SEZLONG { get; set; }
    }
}
