/*
 * Groups a list of products under one group with ID, GroupCode, Name and colour strings for its
 * background and title.
 */
using System.Collections.Generic;

namespace RalraVex.Service.ViewModels
{
   public class ResponseViewModel
    {
        public int ID { get; set; }

        public string GroupCode { get; set; }

        public string Name { get; set; }

        public string BgColor { get; set; }

        public string TitleBgcolor { get; set; }

        public List<ProductViewModel> Products { get; set; }

        public string SDepart { get; set; }
    }
}
