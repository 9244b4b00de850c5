/*
 * Row shape for MPOS_HazirSiparisler. SATIRCOUNTER and FISCOUNTER share names with the parameters
 * of MPOS_UpdateNotification and MPOS_AdisyonYazdir.
 */
namespace RalraVex.Data.Model
{
    using System;
    
    public partial class MPOS_HazirSiparisler_Result
    {
        public int FISCOUNTER { get; set; }
        public int SATIRCOUNTER { get; set; }
        public string MASANO { get; set; }
        public string URUN { get; set; }
        public Nullable<double> ADET { get; set; }
        public Nullable<bool> GONDERILDI { get; set; }
    }
}
