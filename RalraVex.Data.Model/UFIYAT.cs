namespace RalraVex.Data.Model
{
    using System;
    
    public partial class UFIYAT
    {
        /// <summary>
        /// Price of one stock item in one department (DEPART is the department code).
        /// </summary>
        public int ID { get; set; }
        public Nullable<int> STOKID { get; set; }
        public string DEPART { get; set; }
        public Nullable<double> FIYAT { get; set; }
    
        public virtual STOK STOK { get; set; }
    }
}
