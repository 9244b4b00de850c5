/*
 * Describes one desk by integer ID and MASANO; nullable DOLU, SEZLONG and FISCOUTER may stay
 * unset.
 */
namespace RalraVex.Service.ViewModels
{
    public class DeskViewModel
    {
        public int ID { get; set; }
        public string MASANO { get; set; }
        public bool? DOLU { get; set; }
        public bool? SEZLONG { get; set; }
        public int? FISCOUTER { get; set; }
    }
}
