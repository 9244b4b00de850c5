/*
 * Models a product tree: ProductViewModel nests further ProductViewModel items in Products,
 * carries ExtrasViewModel entries and one DetailViewModel, and keeps most numbers nullable so
 * unset values stay distinct from zero.
 */
using System.Collections.Generic;

namespace RalraVex.Service.ViewModels
{
    public class ProductViewModel
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public double? Price { get; set; }
        public string ProductCode { get; set; }
        public List<ExtrasViewModel> Extras { get; set; }
        public double? Quantity { get; set; }
        public double? TotalWithDiscount { get; set; }
        public double? TotalWithOutDiscount { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The list holds the same type, so products can nest to any depth, and code walking it has
        /// to allow for null at each level.
        /// </summary>
        public List<ProductViewModel> Products { get; set; }
        public DetailViewModel Details { get; set; }
        public int? AccNo { get; set; }
        public string Currency { get; set; }
        public bool? Sezlong { get; set; }
        /// <summary>
        /// Unlike the nullable AccNo, FISCOUNTER is a plain int and reads as 0 when never set.
        /// </summary>
        public int FISCOUNTER { get; set; }
        public string Odenen { get; set; }
    }

    public class ExtrasViewModel
    {
        public string Name { get; set; }
        public double? Price { get; set; }
        public bool? IsOk { get; set; }
    }

    /// <summary>
    /// CookingTime, Interval and Heat are strings here, not numbers.
    /// </summary>
    public class DetailViewModel
    {
        public string Name { get; set; }
        public string Calori { get; set; }
        public string Description { get; set; }
        public string CookingTime { get; set; }
        public string Interval { get; set; }
        public string Heat { get; set; }
        public string ImgPath { get; set; }
    }
}
