/*
 * Declares the disposable user repository contract: login by department code and password, role
 * lookup, SignalR id updates, notification state changes and JSON messages.
 */
using System;
using System.Collections.Generic;
using RalraVex.Service.ViewModels;
using Newtonsoft.Json.Linq;

namespace RalraVex.Service.UserRepository
{
    internal interface IUserRepository : IDisposable
    {
        UserVM Login(string departmanCode, string password);
        List<UserRoleViewModel> GetRoles(int? RoleId);
        bool ModifySignalRId(string signalRId, string garsonCode);
        bool UpdateNotification(NotificationStateModel model);
        JObject GetMessages(int garsonId);
    }
}
