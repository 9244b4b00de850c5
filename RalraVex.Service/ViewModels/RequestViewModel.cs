/*
 * Models a request of department, desk, product list and payment; under DataAnnotations
 * validation, DepartmentNo and DeskNo must be present and at most 20 characters long.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace RalraVex.Service.ViewModels
{
    public class RequestViewModel
    {
        public int UserId { get; set; }
        /// <summary>
        /// Required rejects null, empty and whitespace-only strings by default, so a blank value
        /// fails too.
        /// </summary>
        [Required, StringLength(20, ErrorMessage = "En fazla 20 karekter olabilir.")]
        public string DepartmentNo { get; set; }

        [Required, StringLength(20, ErrorMessage = "En fazla 20 karekter olabilir.")]
        public string DeskNo { get; set; }
        public List<ProductViewModel> Products { get; set; }
        public string PaymentType { get; set; }
        public double TotalPrice { get; set; }
        public string QRCode { get; set; }
        public bool? Sezlong { get; set; }
    }
}
