/*
 * Carries a department, desk, cartNo and odaNo with an IsViewOrClose value held as a string, plus
 * a PaymentInfo list of PaymentModel entries whose Price is nullable.
 */
using System.Collections.Generic;

namespace RalraVex.Service.ViewModels
{
    public class SeeOrCloseModel
    {
        public string IsViewOrClose { get; set; }

        public string DepartmentId { get; set; }

        public string DeskNo { get; set; }
        public string cartNo { get; set; }
        public string odaNo { get; set; }
        public List<PaymentModel> PaymentInfo { get; set; }
    }

    public class PaymentModel
    {
        public double? Price { get; set; }

        public string Type { get; set; }

        public string SubType { get; set; }
    }
}
