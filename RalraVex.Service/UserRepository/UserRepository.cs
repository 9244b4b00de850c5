/*
 * Wraps database access for a waiter point-of-sale service. Login turns a waiter record into a
 * UserVM, GetRoles reduces permission rows to a fixed set of operations with new labels, and the
 * message methods read or update GARSONMSG rows. Login, GetRoles and GetMessages share one
 * DBEntities context created in the constructor and released by Dispose. ModifySignalRId and
 * UpdateNotification open and dispose their own context on each call, and report any exception as
 * false.
 */
using RalraVex.Data.Model;
using RalraVex.Service.ViewModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalraVex.Service.UserRepository
{
    public class UserRepository : IUserRepository, IDisposable
    {
        private DBEntities db;

        public UserRepository()
        {
            if (db == null)
                db = new DBEntities();
        }
        public UserVM Login(string departmanCode, string password)
        {
            // Only the first row returned by the procedure is used. A null result set or no rows
            // leads to the null return below.
            var user = db.MPOS_GarsonGiris(departmanCode, password)?.FirstOrDefault();
            if (user != null)
            {
                // A null MAXUSERCOUNT becomes a UserCount of 1.
                UserVM userVM = new UserVM
                {
                    UserName = user.GADI,
                    ID = user.ID,
                    RoleId = user.GGRUPID.ToString(),
                    UserCount = user.MAXUSERCOUNT == null ? 1 : (int)user.MAXUSERCOUNT,
                    RoleName = user.GRUPADI
                };
                return userVM;
            }
            else
                return null;

        }

        #region IDispose
        private bool disposed = false;
        /// <summary>
        /// The disposed flag makes a second Dispose call do nothing. The shared context is only
        /// released when disposing is true, which is the case when this is called from Dispose().
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    db.Dispose();
                }
                this.disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        public List<UserRoleViewModel> GetRoles(int? RoleId)
        {
            List<MPOS_GarsonGrupYetki_Result> result = db.MPOS_GarsonGrupYetki(RoleId).ToList();
            if(result.Count() > 0)
            {
                // Only the eight listed ISLEMADI values are kept, and the matching is
                // case-sensitive, so "Masa BOL" must match exactly. In the label chain, the only
                // kept value not named earlier, "SATIR IADE IPTAL", falls through to "Iptal".
                // UseRole is true only when YETKIVAR equals 1.
                List<UserRoleViewModel> Roles = result.Where(x=>x.ISLEMADI == "CEK ACMA" || x.ISLEMADI == "CEK KAPAT" || x.ISLEMADI == "SATIR IADE IPTAL" || x.ISLEMADI == "FIYAT DEGISTIR" || x.ISLEMADI == "ADISYON YAZ" || x.ISLEMADI == "MASA TRANSFER" || x.ISLEMADI == "Masa BOL" || x.ISLEMADI == "MASA BIRLESTIR").Select(x => new UserRoleViewModel
                {
                    Name = x.ISLEMADI == "ADISYON YAZ" ? "Yazdır": x.ISLEMADI == "CEK ACMA" ? "Ekle" : x.ISLEMADI == "MASA TRANSFER" ? "Transfer" : x.ISLEMADI == "Masa BOL" ? "uTransfer" : x.ISLEMADI =="MASA BIRLESTIR" ? "Birlestir" : x.ISLEMADI == "CEK KAPAT" ? "Tahsilat" : x.ISLEMADI == "FIYAT DEGISTIR" ? "Fiyat Değiştir" : "Iptal" ,
                    RoleId = x.GGRUPID,
                    UseRole = x.YETKIVAR == 1
                }).ToList();
                return Roles;
            }
            else
                return new List<UserRoleViewModel>();

        }
        public bool ModifySignalRId(string signalRId, string garsonCode)
        {
            // Returns false only when both values are empty. If just one is empty, the procedure
            // is still called.
            if (string.IsNullOrEmpty(signalRId) && string.IsNullOrEmpty(garsonCode))
                return false;
            using (DBEntities entity = new DBEntities())
            {
                try
                {
                    entity.MPOS_ModifySignalRID(garsonCode, signalRId);
                    return true;
                }catch(Exception)
                {
                    return false;
                }
            }
        }

        public bool UpdateNotification(NotificationStateModel model)
        {
            if(model != null)
            {
                using (DBEntities entity = new DBEntities())
                {
                    try
                    {
                        // Both int.Parse calls throw on null or non-numeric text, for example
                        // GarsonMsgId "abc". The catch below turns that into false, and no change
                        // is saved.
                        int gmsId = int.Parse(model.GarsonMsgId);
                        var garsonMsg = entity.GARSONMSG.FirstOrDefault(x=>x.ID == gmsId);
                        if(garsonMsg != null)
                        {
                            garsonMsg.FISCOUNTER = model.FisCounter;
                            garsonMsg.GARSONID = model.GarsonId;
                            garsonMsg.MASANO = model.MasaNo;
                            garsonMsg.MESAJ = model.Message;
                            garsonMsg.STATU = int.Parse(model.State);
                            // All five fields are assigned before this single SaveChanges, so they
                            // are saved together.
                            entity.SaveChanges();
                            return true;
                        }
                        return false;
                    }catch(Exception) {
                        return false;
                    }
                }
            }
            return false;
        }

        public JObject GetMessages(int garsonId)
        {
            // Rows with STATU 2 are left out. The list is loaded before serialization and placed
            // under a "messages" key.
            var garsonMsg = db.GARSONMSG.Where(x => x.GARSONID == garsonId && x.STATU != 2).ToList();
            return JObject.FromObject(new { messages=garsonMsg});
        }
    }
}
