/*
 * Entity class mapped to the GARSON table and queried through DBEntities.GARSON. Nullable
 * properties mirror nullable columns, and the same column set reappears in
 * MPOS_GarsonGiris_Result.
 */
namespace RalraVex.Data.Model
{
    using System;
    
    public partial class GARSON
    {
        public string GKODU { get; set; }
        public string GADI { get; set; }
        public string GSIFRE { get; set; }
        public string DEPKODU { get; set; }
        public int ID { get; set; }
        public string GYETKI { get; set; }
        public Nullable<int> GGRUPID { get; set; }
        public Nullable<bool> ELPOS { get; set; }
        public Nullable<bool> POS { get; set; }
        public string SIGNALID { get; set; }
        public Nullable<int> YAZARKASASIRA { get; set; }
        public Nullable<System.DateTime> SONSIFRETARIHI { get; set; }
    }
}
