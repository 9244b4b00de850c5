/*
 * Mirrors a nested shape: RootObject holds GRUPLAR, which holds a GRUP array, and each GRUP holds
 * STOKLAR with a STOK array. With default Newtonsoft.Json settings, keys bind by property name, so
 * renaming a property changes which key fills it.
 */
using Newtonsoft.Json;
namespace RalraVex.Service.ViewModels
{
    public class RootObject
    {
        public GRUPLAR GRUPLAR { get; set; }
    }

    public class GRUPLAR
    {
        public GRUP[] GRUP { get; set; }
    }

    public class GRUP
    {
        public string GKODU { get; set; }
        public string GADI { get; set; }

        public STOKLAR STOKLAR { get; set; }
    }

    public class STOKLAR
    {
        public STOK[] STOK { get; set; }
    }

    public class STOK
    {
        public string SADI { get; set; }

        public string SID { get; set; }
        public string F { get; set; }
        public string D { get; set; }
    }
}
