// Stand-in for Microsoft.Owin.Security (not served by any registry here): only the members that
// Microsoft.AspNet.SignalR.Core 2.4.1 calls. SignalR protects its connection tokens with them;
// the protection is real, through the platform's ProtectedData, with the purposes as entropy.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Owin;

namespace Microsoft.Owin.Security.DataProtection
{
    public interface IDataProtector
    {
        byte[] Protect(byte[] userData);

        byte[] Unprotect(byte[] protectedData);
    }

    public interface IDataProtectionProvider
    {
        IDataProtector Create(params string[] purposes);
    }

    public class DpapiDataProtectionProvider : IDataProtectionProvider
    {
        private readonly string appName;

        public DpapiDataProtectionProvider(string appName)
        {
            this.appName = appName ?? "";
        }

        public IDataProtector Create(params string[] purposes)
        {
            var entropy = Encoding.UTF8.GetBytes(appName + "\0" + string.Join("\0", purposes ?? new string[0]));
            return new DpapiDataProtector(entropy);
        }

        private class DpapiDataProtector : IDataProtector
        {
            private readonly byte[] entropy;

            public DpapiDataProtector(byte[] entropy)
            {
                this.entropy = entropy;
            }

            public byte[] Protect(byte[] userData)
            {
                return ProtectedData.Protect(userData, entropy, DataProtectionScope.CurrentUser);
            }

            public byte[] Unprotect(byte[] protectedData)
            {
                return ProtectedData.Unprotect(protectedData, entropy, DataProtectionScope.CurrentUser);
            }
        }
    }

    public static class AppBuilderExtensions
    {
        /// <summary>The provider the host put in the app's properties, or null: SignalR then makes its own.</summary>
        public static IDataProtectionProvider GetDataProtectionProvider(this IAppBuilder app)
        {
            object value;
            if (app == null || !app.Properties.TryGetValue("security.DataProtectionProvider", out value))
                return null;
            return value as IDataProtectionProvider;
        }
    }
}
