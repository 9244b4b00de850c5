/*
 * Holds one stock item's row data (code, name, two optional prices, unit, department list, and
 * preparation and serving figures), with links to its group and to its per-department price rows.
 */
namespace RalraVex.Data.Model
{
    using System;
    using System.Collections.Generic;
    
    public partial class STOK
    {
        public STOK()
        {
            // Starts the price collection empty, so code that adds prices to a new item needs no
            // null check.
            this.UFIYAT = new HashSet<UFIYAT>();
        }
    
        /// <summary>
        /// Stock item (product); SDEPART lists the department codes it is sold in, separated by
        /// commas, and UFIYAT holds its prices per department.
        /// </summary>
        public int STOKID { get; set; }
        /// <summary>
        /// Nullable, so an item may belong to no group.
        /// </summary>
        public Nullable<int> STOKGRUPID { get; set; }
        public string KODU { get; set; }
        public string ADI { get; set; }
        public Nullable<double> SFIYAT { get; set; }
        public Nullable<double> SFIYAT1 { get; set; }
        public string BIRIM { get; set; }
        public string SDEPART { get; set; }
        public string STOKRESIM { get; set; }
        public string KALORI { get; set; }
        public string HAZIRLIK { get; set; }
        public string EKBILGI { get; set; }
        public Nullable<double> PISIRMESURE { get; set; }
        public Nullable<double> PISIRMESICAKLIK { get; set; }
        public Nullable<double> SUNUMSURE { get; set; }
        public Nullable<double> SUNUMSICAKLIK { get; set; }
    
        public virtual STOKGRUP STOKGRUP { get; set; }
        public virtual ICollection<UFIYAT> UFIYAT { get; set; }
    }
}
