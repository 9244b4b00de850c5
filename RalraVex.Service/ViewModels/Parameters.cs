namespace RalraVex.Service.ViewModels
{
    public class Parameters
    {
        /// <summary>
        /// Serialized modes follow enum order: otel is 0, restoran 1, uye 2, bar 3, so reordering members
        /// changes stored or sent numeric values.
        /// </summary>
        public modlar Mode { get; set; }
        /// <summary>
        /// These feature flags are strings, not booleans, so their accepted values are set by
        /// whoever reads them.
        /// </summary>
        public string UseSezlong { get; set; }
        public string UseCart { get; set; }
        public string USECALLGARSON { get; set; }
        public string USEADD { get; set; }
        public enum modlar
        {
            otel,
            restoran,
            uye,
            bar
        }
    }
}
