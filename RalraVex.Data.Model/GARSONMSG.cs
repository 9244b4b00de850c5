/*
 * Entity mapped to the GARSONMSG table and queried through DBEntities.GARSONMSG. Every column
 * except ID is nullable.
 */
namespace RalraVex.Data.Model
{
    using System;
    
    public partial class GARSONMSG
    {
        public int ID { get; set; }
        public Nullable<int> GARSONID { get; set; }
        public Nullable<int> FISCOUNTER { get; set; }
        public string MASANO { get; set; }
        public string MESAJ { get; set; }
        public Nullable<int> STATU { get; set; }
    }
}
