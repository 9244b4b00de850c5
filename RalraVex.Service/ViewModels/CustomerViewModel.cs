/*
 * Holds one customer record entirely as strings, so CheckIn, CheckOut, Bakiye and Limit reach
 * callers unparsed and need their own conversion.
 */
namespace RalraVex.Service.ViewModels
{
    public class CustomerViewModel
    {
        public string KNO { get; set; }
        public string OdaNo { get; set; }
        public string Misafir { get; set; }
        public string Vip { get; set; }
        public string CheckIn { get; set; }
        public string CheckOut { get; set; }
        public string Bakiye { get; set; }
        public string Limit { get; set; }
    }
}
