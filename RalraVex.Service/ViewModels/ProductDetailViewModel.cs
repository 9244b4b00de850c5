/*
 * Flat product detail record: Id and Price are non-nullable and read as 0 when unset, while
 * Sicaklik, HazirlanmaSuresi and BeklelemeSuresi are nullable and every text field starts as null.
 */
namespace RalraVex.Service.ViewModels
{
    public class ProductDetailViewModel
    {
        public string StokGrupID { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public string File { get; set; }
        public double Price { get; set; }
        public string Currency { get; set; }
        public double? Sicaklik { get; set; }
        public double? HazirlanmaSuresi { get; set; }
        public double? BeklelemeSuresi { get; set; }
        public string Description { get; set; }
        public string Calori { get; set; }
        public string Aciklama { get; set; }

    }
}
