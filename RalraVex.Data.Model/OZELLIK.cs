/*
 * Entity mapped to the OZELLIK table. STOK is a virtual navigation property, so EF can lazy-load
 * it through a proxy when lazy loading is enabled.
 */
namespace RalraVex.Data.Model
{
    using System;
    
    public partial class OZELLIK
    {
        public int OZELLIKID { get; set; }
        public string ADI { get; set; }
        public Nullable<double> FIYATI { get; set; }
        public Nullable<int> STOKID { get; set; }
        public string KODU { get; set; }
    
        public virtual STOK STOK { get; set; }
    }
}
