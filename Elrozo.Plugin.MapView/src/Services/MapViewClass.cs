/*
 * Builds the main map view for the plugin framework. MainViewClass creates a MapsViewClass and
 * publishes its map control as the document view, its data catalog as the left dock panel, and the
 * map control's hook.
 */
using KGIS.Framework.Maps;
using KGIS.Framework.Views;

using UIShell.OSGi;


namespace Elrozo.Plugin.MapView.Services
{
    public class MainViewClass : IMainView<IMapsView>
    {
        IBundleContext _context = null;
        /// <summary>
        /// The framework reads DocumentView, DefaultLeftDockPanel and Hook once they are set here.
        /// The right, bottom and float panels are never assigned in this class and stay null.
        /// </summary>
        public MainViewClass(IBundleContext context)
        {
            _context = context;
            this._view = new MapsViewClass(this._context);
            this.DocumentView = this._view.ucMapCtrl;
            this.DefaultLeftDockPanel = this._view.ucDataCatalog;
            this.Hook = this._view.Hook;

        }
        public IDockPanel DefaultLeftDockPanel
        {
            get;
            set;
        }

        public IDocumentView DocumentView
        {
            get;
            set;
        }

        public IDockPanel DefaultRightDockPanel
        {
            get;
            set;
        }

        public IDockPanel DefaultBottomDockPanel
        {
            get;
            set;
        }

        public IDockPanel DefaultFloatDockPanel
        {
            get;
            set;
        }

        public object Hook
        {
            get;
            set;
        }

        IMapsView _view;
        public void InitUI(IMapsView t)
        {

        }

        public void InitUI()
        {
            var view = MapsManager.Instance;
        }

     

        public void RefreshMenuOrToolState()
        {


        }
    }
    public class MapsViewClass : IMapsView
    {
        private UcMapControl _ucMapCtrl;
        private UCDataCatalog _ucDataCatalog;

        public MapsViewClass(IBundleContext context)
        {
            _ucDataCatalog = new UCDataCatalog(context);
            // The catalog is built first because the map control's constructor takes the catalog's
            // TocHook, which links the table of contents to the map.
            _ucMapCtrl = new UcMapControl(context, _ucDataCatalog.TocHook);
        }

        public UcMapControl ucMapCtrl
        {
            get { return _ucMapCtrl; }
        }

        public UCDataCatalog ucDataCatalog
        {
            get { return _ucDataCatalog; }
        }

        /// <summary>
        /// Read on every access from the map control, not cached.
        /// </summary>
        public object Hook
        {
            get
            {
                return _ucMapCtrl.Hook;
            }
        }


    }
}
