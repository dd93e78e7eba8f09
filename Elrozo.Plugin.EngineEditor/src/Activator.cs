/*
 * Runs a licence check when the plugin bundle starts. It reads the assembly's GuidAttribute and
 * the LicenseType app setting. When the setting is "F", it asks RunIDService to verify that id
 * against a fixed model identifier, and throws if verification fails so that the bundle does not
 * load.
 */
using System;
using UIShell.OSGi;
using System.Configuration;
using System.Diagnostics;
using KGIS.Framework.Core.Services;
using KGIS.Framework.Utils;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Elrozo.Plugin.EngineEditor
{
    /// <summary>
    /// Bundle activator; Start runs the licence check, which refuses to load the bundle when it
    /// fails, and Stop does nothing.
    /// </summary>
    public class Activator : IBundleActivator
    {
        public void Start(IBundleContext context)
        {
            ValidityVerification(context);
        }

        public void Stop(IBundleContext context)
        {

        }

        private void ValidityVerification(IBundleContext context)
        {
            try
            {
                // If the assembly carries no GuidAttribute, the cast on the next line yields null
                // and the property access throws; that exception is logged and rethrown like a
                // failed check.
                Attribute attribute2 = Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(GuidAttribute));
                string id = ((GuidAttribute)attribute2).Value;
                string rtype = ConfigurationManager.AppSettings.Get("LicenseType");
                // Verification runs only for the exact value "F"; a missing setting (null) or any
                // other value lets the bundle load unchecked.
                if (rtype == "F")
                {
                    if (!RunIDService.VerifyModel("a394eb6e-47ab-419a-a1f1-e837a2f8b6e2", id))
                    {
                        throw new Exception(string.Format("【{0}】插件未授权,加载失败", context.Bundle.Name));
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception, including the unauthorised-plugin one, is logged before being
                // rethrown so that Start fails.
                LogAPI.Debug(ex);
                throw ex;
            }

        }
        private string GetVersion(string fileName)
        {
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(fileName);
            // Joins the product version parts with no separator, so version 1.2.3 gives "123".
            return string.Format("{0}{1}{2}", versionInfo.ProductMajorPart, versionInfo.ProductMinorPart, versionInfo.ProductBuildPart);
        }

    }
}
