/*
 * Row shape returned by DBEntities.MPOS_GarsonGiris. It repeats every GARSON column and adds
 * MAXUSERCOUNT and GRUPADI. The function import maps columns to these properties, so renaming one
 * needs a matching model change.
 */
namespace RalraVex.Data.Model
{
    using System;
    
    public partial class MPOS_GarsonGiris_Result
    {
        public Nullable<int> MAXUSERCOUNT { get; set; }
        public string GRUPADI { get; set; }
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
