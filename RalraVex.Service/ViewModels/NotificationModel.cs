/*
 * Defines two notification payloads that both carry FisCounter and MasaNo; NotificationModel adds
 * line data and a string UserId, while NotificationStateModel has an integer GarsonId and text
 * State and GarsonMsgId.
 */
namespace RalraVex.Service.ViewModels
{
    public class NotificationModel
    {
        public string MasaNo { get; set; }
        public string Urun { get; set; }
        /// <summary>
        /// Adet is nullable, so an unset quantity stays null rather than reading as zero.
        /// </summary>
        public double? Adet { get; set; }
        public int SatirCounter { get; set; }
        public int FisCounter { get; set; }
        public string UserId { get; set; }
    }
    public class NotificationStateModel
    {
        public int GarsonId { get; set; }
        public int FisCounter { get; set; }
        public string Message { get; set; }
        public string MasaNo { get; set; }
        public string State { get; set; }
        public string GarsonMsgId { get; set; }
    }
}
