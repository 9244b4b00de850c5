/*
 * Declares the disposable repository contract for department-scoped product lists, requests,
 * detail additions, categories, notifications and JSON lookups; the two transfer operations take
 * string From and To keys and return a Result.
 */
using System;
using System.Collections.Generic;
using RalraVex.Service.ViewModels;
using Newtonsoft.Json.Linq;

namespace RalraVex.Service.ProductRepository
{
    internal interface IProductRepository : IDisposable
    {
        List<ResponseViewModel> GetList(string DepNo);
        void Add(RequestViewModel model);
        List<ProductViewModel> View(string DepartmentId, string DeskNo);
        string Close(SeeOrCloseModel model);
        Result AddDetail(ProductDetailViewModel model);
        string GetCategories(string DepNo);
        List<NotificationModel> GetNotification(string userId);
        void UpdateNotification(int satirCounter);
        JObject GetJson(string depNo);
        Result MasaTransfer(string DepNo, string From, string To, string YeniMasaDepKodu);
        /// <summary>
        /// Unlike MasaTransfer, this takes no department argument, only a stock id and an integer
        /// count.
        /// </summary>
        Result UrunTransfer(string From, string To, int StokId, int Adet);
        void OnlyClose(string DepNo, string TableNo);
    }
}
