namespace RalraVex.Data.Model
{
    using System;
    using System.Collections.Generic;
    
    public partial class STOKGRUP
    {
        public STOKGRUP()
        {
            this.STOK = new HashSet<STOK>();
        }
    
        /// <summary>
        /// Product group; TURU tells menu groups ("URUN") from the others.
        /// </summary>
        public int STOKGRUPID { get; set; }
        public string KODU { get; set; }
        public string ADI { get; set; }
        public string TURU { get; set; }
    
        public virtual ICollection<STOK> STOK { get; set; }
    }
}
