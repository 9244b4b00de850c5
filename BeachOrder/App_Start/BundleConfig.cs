/*
 * Registers the site's CSS and script bundles. Each bundle name is a virtual path that views
 * reference to get the listed files served as one bundle.
 */
using System.Web;
using System.Web.Optimization;

namespace BeachOrder.App_Start
{
    public class BundleConfig
    {
        public static void RegisterBundles(BundleCollection bundles)
        {
            bundles.UseCdn = true;
            // Forces bundling and minification even when debug compilation is on. No bundle below
            // supplies a CDN path, so UseCdn changes nothing for them.
            BundleTable.EnableOptimizations = true;


            // Files are combined in the order listed, so later stylesheets override rules from
            // earlier ones, such as bootstrap.
            bundles.Add(new StyleBundle("~/bundles/materialCss").Include(


                "~/Content/material/assets/css/bootstrap.min.css",
                "~/Content/material/assets/css/icon.css",
                "~/Content/material/assets/css/roboto.css",
                "~/Content/material/assets/css/font-awesome.min.css",
                "~/Content/material/assets/css/material-kit.css",
                "~/Content/material/assets/css/demo.css",
                "~/Content/material/assets/icoroll/icomoon/style.css",
                "~/Content/material/assets/icoroll/icomoon/icomoonstyle.css",
                "~/Content/material/assets/css/materialStyle.css",
                "~/Content/material/assets/uRoll/uRollStyle.css"
                ));

            // Include order is output order. Modernizr and jQuery come first because bootstrap,
            // the knockout plugins and the later scripts expect them to be loaded already.
            bundles.Add(new ScriptBundle("~/bundles/materialJS").Include(

                       "~/Content/material/assets/js/libs/modernizr-2.6.2.min.js",
                        "~/Scripts/jquery-1.10.2.js",
                        "~/Scripts/qrcode/jsqrcode-combined.min.js",
                      "~/Scripts/knockout-3.4.2.js",
                      "~/Scripts/knockout.mapping-latest.js",
                      "~/Scripts/knockout.validation.js",
                      "~/Content/material/assets/js/bootstrap.min.js",
                      "~/Content/material/assets/uRoll/uRoll.js",
                      "~/Content/material/assets/js/stickyHeaders.js",
                      "~/Apps/helpers.js"
                      ));

            // These scripts are a separate bundle, so a view can place them apart from materialJS
            // in the page.
            bundles.Add(new ScriptBundle("~/bundles/afterBindings").Include(
                      "~/Content/material/assets/js/material-kit.js",
                      "~/Content/Templete/js/stickyHeaders.js",
                      "~/Content/material/assets/js/material.min.js",
                      "~/apps/pos/afterBinding.js"));


            bundles.Add(new ScriptBundle("~/bundles/qrcode").
                Include("~/Scripts/qrcode/qrcode.js"));


            // "~/signalr/hubs" is the hub proxy script that SignalR generates at run time, not a
            // file on disk. It must follow the jQuery SignalR client it builds on, and it comes
            // before appsignalr.js, which comes last in this bundle.
            bundles.Add(new ScriptBundle("~/bundles/SignalRFiles").Include(
                "~/Scripts/jquery.signalR-2.2.3.min.js",
                #region "SignalR Hub Resolve"
                                              "~/signalr/hubs",
                #endregion
                                              "~/Apps/appsignalr.js"));
        }
    }
}
