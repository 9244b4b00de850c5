/*
 * Declares the disposable repository contract for desk lists, printing by nullable id, and
 * customer lookups by room or card number that return JSON objects.
 */
using System;
using System.Collections.Generic;
using RalraVex.Service.ViewModels;
using Newtonsoft.Json.Linq;

namespace RalraVex.Service.RestaurantRepository
{
    internal interface IRestaurantRepository : IDisposable
    {
        List<DeskViewModel> GetDeskList(string DepartmentId);
        bool Yazdir(int? Id);
        JObject GetDepartmentsWithTables();
        JObject FindCustomerByRoomNo(string roomno);
        JObject FindCustomerByCartNo(string cartNo);
        JObject FindCustomer(string cartNo, string roomNo);
    }
}
