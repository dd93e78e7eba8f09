/*
 * Two tests. The first starts the engine's shared edit session through the start command, adds one
 * parcel in a single edit operation, and checks the feature count through undo, redo and a stop
 * without saving. The second starts the editing bundle inside a separate application domain whose
 * configuration sets LicenseType to F, and expects the start to fail with a message containing
 * 未授权. EnvelopeExtensions turns an envelope into a closed four-corner polygon for the added
 * feature.
 */
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Elrozo.Plugin.EngineEditor.Commands.Commands;
using Elrozo.Tests.Support;
using UIShell.OSGi;
using Xunit;

namespace Elrozo.Tests.EngineEditor
{
    /// <summary>
    /// The engine's shared edit session as 004 drives it, and the editing bundle's licence check.
    /// </summary>
    public class EditSessionTests
    {
        [Fact]
        public void StartEditingAddAFeatureThenUndoAndRedoIt()
        {
            // EditData's parcel layer DLTBBG holds two features, so the counts below go 2, then 3
            // after the add.
            EditData.OpenProject();
            var start = new EngineEditingStartCmd();
            start.OnCreate(HostFixture.AxMap.Object);
            // Enabled is read before and after the click: once the session has started, the
            // command turns itself off.
            Assert.True(start.Enabled);
            start.OnClick();

            // A new EngineEditorClass instance reports the session the command started, so state
            // and workspace are read through it.
            var editor = new EngineEditorClass();
            Assert.Equal(esriEngineEditState.esriEngineStateEditing, editor.EditState);
            Assert.EndsWith("变更范围成果.gdb", editor.EditWorkspace.PathName);
            Assert.False(start.Enabled);

            IFeatureClass parcels = HostFixture.Form.MapControl.GetFeatureLayerByName("DLTBBG").FeatureClass;
            // StartOperation and StopOperation wrap the create and the store as one edit
            // operation, which a single UndoEditOperation below takes back.
            editor.StartOperation();
            IFeature feature = parcels.CreateFeature();
            // A 100 m square from x 300 to 400 east of the origin, clear of the two existing
            // parcels.
            feature.Shape = new EnvelopeClass { XMin = 38500300, YMin = 3000000, XMax = 38500400, YMax = 3000100 }.ToPolygon();
            feature.Store();
            editor.StopOperation("添加要素");
            Assert.Equal(3, parcels.FeatureCount(null));

            // Undo and redo go through the workspace's IWorkspaceEdit: the count goes 3, 2, 3.
            var workspace = (IWorkspaceEdit)editor.EditWorkspace;
            workspace.UndoEditOperation();
            Assert.Equal(2, parcels.FeatureCount(null));
            workspace.RedoEditOperation();
            Assert.Equal(3, parcels.FeatureCount(null));
            // StopEditing(false) discards the session's edits, so the count falls back to the two
            // stored parcels.
            editor.StopEditing(false);
            Assert.Equal(2, parcels.FeatureCount(null));
        }

        [Fact]
        public void TheEditingBundleDoesNotLoadWithoutALicenceWhenTheLicenceTypeIsF()
        {
            // A program whose configuration sets LicenseType F: its own application domain.
            string config = System.IO.Path.Combine(TestData.NewFolder(), "licence.config");
            // Only the LicenseType key is written, and the new domain reads it as its application
            // configuration.
            System.IO.File.WriteAllText(config, "<configuration><appSettings><add key=\"LicenseType\" value=\"F\" /></appSettings></configuration>");
            // The domain shares this domain's base directory so it loads the same assemblies, but
            // it gets its own configuration file.
            AppDomain program = AppDomain.CreateDomain("licence", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            try
            {
                // DoCallBack runs StartEditingBundle inside the new domain. ThrowsAny accepts any
                // exception type, so only the message is checked.
                Exception refused = Assert.ThrowsAny<Exception>(() => program.DoCallBack(StartEditingBundle));
                Assert.Contains("未授权", refused.Message);
            }
            finally
            {
                // Unloading in finally drops the domain and whatever the bundle start set up in
                // it, even when an assertion fails.
                AppDomain.Unload(program);
            }
        }

        /// <summary>
        /// Static, so DoCallBack can run it in the other domain without an instance of the test
        /// class.
        /// </summary>
        private static void StartEditingBundle()
        {
            BundleRuntime.Instance.StartBundle("Elrozo.Plugin.EngineEditor");
        }
    }

    internal static class EnvelopeExtensions
    {
        /// <summary>
        /// Adds the corners clockwise from the lower left, then closes the ring. For the square
        /// above this gives an area of 10000.
        /// </summary>
        public static IPolygon ToPolygon(this IEnvelope envelope)
        {
            var polygon = new PolygonClass();
            polygon.AddPoint(new PointClass { X = envelope.XMin, Y = envelope.YMin });
            polygon.AddPoint(new PointClass { X = envelope.XMin, Y = envelope.YMax });
            polygon.AddPoint(new PointClass { X = envelope.XMax, Y = envelope.YMax });
            polygon.AddPoint(new PointClass { X = envelope.XMax, Y = envelope.YMin });
            polygon.Close();
            return polygon;
        }
    }
}
