/*
 * Row shape returned by DBEntities.MPOS_MasaListesi, made of the eight MPOS_MasaListesi_Result
 * columns plus SATIRSAYI. Every value-type property is Nullable, so callers must handle missing
 * STATU, TOPLAM and the others.
 */
namespace RalraVex.Data.Model
{
    using System;
    
    public partial class MPOS_MasaListesi_Result1
    {
        public string MASANO { get; set; }
        public string MASAGRUP { get; set; }
        public Nullable<int> STATU { get; set; }
        public Nullable<int> FISCOUNTER { get; set; }
        public Nullable<double> TOPLAM { get; set; }
        public Nullable<System.DateTime> ASAATI { get; set; }
        public Nullable<int> YAZCOUNT { get; set; }
        public Nullable<bool> SEZLONG { get; set; }
        public Nullable<int> SATIRSAYI { get; set; }
    }
}
