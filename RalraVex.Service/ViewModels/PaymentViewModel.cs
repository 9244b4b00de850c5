/*
 * Describes a payment entry by Name, Type and Department, all strings.
 */
namespace RalraVex.Service.ViewModels
{
    public class PaymentViewModel
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Department { get; set; }
    }
}
