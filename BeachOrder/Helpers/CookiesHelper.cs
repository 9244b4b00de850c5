/*
 * Writes and reads cookies whose values are Base64 of UTF-8 text, using Helpers.Encode and Decode,
 * and both methods swallow exceptions.
 */
using System;
using System.Web;

namespace BeachOrder.Helpers
{
    public class CookiesHelper
    {
        public void SetCookie(string name = "", string value = "")
        {
            try
            {
                // Write failures, such as having no current HTTP context, are silently ignored.
                HttpCookie cookie = new HttpCookie(name, Helpers.Encode(value));
                HttpContext.Current.Response.Cookies.Add(cookie);
            }
            catch (Exception ex)
            {

            }
        }
        public string GetCookie(string name = "")
        {
            try
            {
                HttpCookieCollection cookies = HttpContext.Current.Request.Cookies;
                if (cookies.Count > 0)
                {
                    // A value that is not valid Base64 makes Decode throw, and the catch below
                    // turns that into an empty string.
                    string value = Helpers.Decode((cookies.Get(name) != null ? cookies[name].Value : ""));
                    return value;
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }

        }
    }
}
