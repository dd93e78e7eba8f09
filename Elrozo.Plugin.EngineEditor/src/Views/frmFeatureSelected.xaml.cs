/*
 * Shows a WPF window that lists chosen features of the editor's target layer, one row per object
 * id, each with a small swatch of the renderer symbol for its DLBM value. The constructor that
 * takes ids reads each feature's DLBM into pOid_DLBM, collects symbols from a cursor over the same
 * ids, renders a bitmap for each, and wraps it in a FeatureConversion row. Changing the selected
 * row, or pressing the left button on the list, raises featureHandler. Init wires that event to
 * SelectChange, which makes the chosen feature the only selected feature on the map. A button
 * cycles through the rows, and ShowInMainForm attaches the window to whichever host application
 * owns it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using System.Runtime.InteropServices;
using Elrozo.Plugin.EngineEditor.Common;
using System.Drawing;
using ESRI.ArcGIS.Geometry;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Helper;

namespace Elrozo.Plugin.EngineEditor.Views
{
    /// <summary>
    /// frmFeatureSelected.xaml 的交互逻辑
    /// </summary>
    public partial class FrmFeatureSelected : Window
    {
        #region  全局变量
        private EngineEditorClass m_editor = null;
        private ISelectionSet pSelectionSet = null;

        private System.Windows.Forms.ImageList imageListSmall = new System.Windows.Forms.ImageList();
        private IHookHelper M_hookHelper = new HookHelperClass();
        private ILayer layer = null;
        private IFeatureLayer pFeatureLayer = null;
        /// <summary>
        /// Object id of the row last picked, set by SelectChange.
        /// </summary>
        public int OID;
        /// <summary>
        /// True once the window is constructed; form_closed sets it back to false.
        /// </summary>
        public bool bReturn = false;
        /// <summary>
        /// Init subscribes SelectChange, so raising this event updates the map selection.
        /// </summary>
        public event FeatureSelectEventHandler featureHandler;

        private List<Bitmap> listSelectBitmap;

        private IQueryFilter queryFilter = null;
        private IFeatureCursor pFeatureCursor = null;
        private ESRI.ArcGIS.Carto.IGeoFeatureLayer GeoFeatureLayer;
        /// <summary>
        /// Maps each requested object id to its trimmed DLBM text or null; GetDLBMByOid fills it
        /// and the constructor builds one row per entry.
        /// </summary>
        private IDictionary<int, string> pOid_DLBM = new Dictionary<int, string>();
        private IFeature pFeature = null;
        private BitmapScaleHelper pBitmapHelper = new BitmapScaleHelper();

        #endregion

        public FrmFeatureSelected()
        {
            InitializeComponent();
            bReturn = true;
            if (m_editor == null)
            {
                m_editor = new EngineEditorClass();

            }
            Init();
        }
        public FrmFeatureSelected(IHookHelper m_hookHelper, List<int> item)
        {
            InitializeComponent();
            try
            {
                // Init must run first because it creates queryFilter, which is used further down.
                Init();
                bReturn = true;
                Bitmap btmp = null;
                int[] array = new int[1];
                if (m_editor == null)
                {
                    m_editor = new EngineEditorClass();

                }
                // If the editor has no target layer, this throws; the catch below logs it and the
                // list stays empty.
                this.Title = this.m_editor.TargetLayer.Name;
                nameFine.Header = this.Title;
                M_hookHelper = m_hookHelper;
                string strWhere = null;
                // For ids [5, 9] this builds " OBJECTID=5 or OBJECTID=9 or"; the trailing "or" is
                // cut off further down, giving " OBJECTID=5 or OBJECTID=9 ".
                for (int i = 0; i < item.Count; i++)
                {
                    strWhere = strWhere + " OBJECTID=" + item[i].ToString() + " or";
                }
                layer = m_editor.TargetLayer;
                pFeatureLayer = layer as IFeatureLayer;
                pSelectionSet = (pFeatureLayer as IFeatureSelection).SelectionSet;
                IEnumIDs enumIDs = pSelectionSet.IDs;
                enumIDs.Reset();
                // First id in the layer's current selection; the list is filled only when it is
                // above 0, because an exhausted IEnumIDs returns -1.
                int selectIndex = enumIDs.Next();
                if (selectIndex > 0)
                {
                    strWhere = strWhere.Substring(0, strWhere.Length - 2);
                    queryFilter.WhereClause = strWhere;
                    GeoFeatureLayer = layer as IGeoFeatureLayer;
                    // This cursor over the requested ids is used only by GetSymbol and is released
                    // in the finally block.
                    pFeatureCursor = pFeatureLayer.Search(queryFilter, true);

                    // GetDLBMByOid returns false only when pFeatureLayer is null.
                    if (!GetDLBMByOid(item.ToArray()))
                    {
                        LogAPI.Debug("要素转换器打开异常：GetDLBMByOid方法获取地类图斑失败");
                        return;
                    }
                    // The symbols are looked up below by DLBM value, so rows whose DLBM is not a
                    // key get no swatch.
                    IDictionary<string, ISymbol> dicSymbol = GetSymbol(GeoFeatureLayer, pFeatureCursor);
                    foreach (var keyValue in pOid_DLBM)
                    {
                        // The previous row's bitmap can be disposed because FeatureConversion has
                        // already turned it into an ImageSource.
                        if (btmp != null)
                        {
                            btmp.Dispose();
                            btmp = null;
                        }
                        if (!string.IsNullOrWhiteSpace(keyValue.Value) && dicSymbol.ContainsKey(keyValue.Value))
                        {
                            // Renders a 30×30 preview of the fill symbol, then takes the first
                            // image that PhotoScreenShot returns.
                            btmp = pBitmapHelper.PreViewFillSymbol(dicSymbol[keyValue.Value], 30, 30);
                            array[0] = 4;
                            btmp = pBitmapHelper.PhotoScreenShot(btmp, 3, 3, array)[0];
                        }
                        if (btmp == null)
                        {
                            // Rows with no DLBM or no matching symbol get a blank 10×10 image.
                            btmp = new Bitmap(10, 10);
                        }
                        listView1.Items.Add(new FeatureConversion(keyValue.Key, btmp));
                        if (keyValue.Key == selectIndex)
                        {
                            // Selecting the row that matches the first selected id raises
                            // SelectionChanged, so SelectChange runs while the window is still
                            // being built.
                            listView1.SelectedIndex = listView1.Items.Count - 1;
                        }
                    }

                }
            }

            catch (System.Exception ex)
            {
                LogAPI.Debug("要素转换器打开异常：" + ex);
            }
            finally
            {
                // pFeature holds the last feature fetched by GetDLBMByOid; it is released here
                // with the cursor.
                if (pFeature != null)
                {
                    ComReleaser.ReleaseCOMObject(pFeature);
                }
                if (pFeatureCursor != null)
                {
                    ComReleaser.ReleaseCOMObject(pFeatureCursor);
                }
                GC.Collect();
            }
        }

        private IDictionary<string, ISymbol> GetSymbol(IGeoFeatureLayer pGeoFeatureLayer, IFeatureCursor pFeatureCursor)
        {
            IDictionary<string, ISymbol> symbols = new Dictionary<string, ISymbol>();
            // LabelAPI fills the dictionary from the layer's renderer and the features the cursor
            // returns.
            LabelAPI.GetSymbolInfos(pGeoFeatureLayer.Renderer, pFeatureCursor, symbols, null, null);
            return symbols;
        }

        /// <summary>
        /// Both constructors call this, so each window subscribes SelectChange once and always has
        /// a query filter ready.
        /// </summary>
        private void Init()
        {
            staPanel.Visibility = Visibility.Collapsed;
            featureHandler += new FeatureSelectEventHandler(SelectChange);
            if (listSelectBitmap == null)
            {
                listSelectBitmap = new List<Bitmap>();
            }
            if (queryFilter == null)
            {
                queryFilter = new QueryFilterClass();
            }
        }

        #region 事件

        private void listView1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (featureHandler != null)
            {
                featureHandler();
            }
        }

        #endregion

        /// <summary>
        /// 通过要素集合获取地类编码(图斑必须包含地类编码、地类名称两字段)
        /// </summary>
        /// <returns></returns>
        public bool GetDLBMByOid(int[] item)
        {
            // Entries from an earlier call are cleared, so the map holds only the ids passed now.
            pOid_DLBM.Clear();
            string strResult = null;
            if (pFeatureLayer == null)
            {
                return false;
            }
            IFeatureClass pFeatureClass = pFeatureLayer.FeatureClass;
            for (int i = 0; i < item.Length; i++)
            {
                pFeature = pFeatureClass.GetFeature(item[i]);
                for (int j = 0; j < pFeature.Fields.FieldCount; j++)
                {
                    IField pField = pFeature.Fields.get_Field(j);
                    // Only a field named DLBM (in any case) whose alias is exactly 地类编码 is read;
                    // every other field is skipped.
                    if (pField.Name.ToUpper() != "DLBM" || pField.AliasName != "地类编码")
                    {
                        continue;
                    }
                    if (pFeature.get_Value(j) is DBNull || pFeature.get_Value(j) == null)
                    {
                        strResult = null;
                    }
                    else
                    {
                        strResult = pFeature.get_Value(j).ToString().Trim();
                    }
                }
                // A duplicate id in item makes Add throw; the constructor's catch logs it.
                pOid_DLBM.Add(item[i], strResult);
            }
            return true;

        }

        #region 自定义方法和函数

        public void SelectChange()
        {
            IGeometry geometry = m_editor.Geometry;
            // The whole map selection is cleared first, so only the chosen feature stays selected;
            // with no row chosen, the map is left with nothing selected.
            M_hookHelper.FocusMap.ClearSelection();
            FeatureConversion fo = listView1.SelectedItem as FeatureConversion;
            if (fo == null)
            {
                return;
            }
            OID = fo.OBJECTID;
            pSelectionSet = (pFeatureLayer as IFeatureSelection).SelectionSet;
            IFeatureClass pFeatureClass = pFeatureLayer.FeatureClass;
            IQueryFilter queryFilter = new QueryFilterClass();
            queryFilter.WhereClause = "OBJECTID=" + OID;
            // Looks up the chosen feature by object id directly in the feature class.
            IFeatureCursor fcursor = pFeatureClass.Search(queryFilter, true);
            IFeature feature = fcursor.NextFeature();
            if (feature != null)
            {
                (M_hookHelper.Hook as IMapControlDefault).Map.SelectFeature(pFeatureLayer, feature);
            }
            // Only the selection draw phase is refreshed, over the current extent.
            M_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, null, M_hookHelper.ActiveView.Extent);
        }
        #endregion

        #region 窗体顶层按钮
        private void form_closed(object sender, EventArgs e)
        {
            GC.Collect();
            this.Close();
            // bReturn is set only after Close, so code polling it sees false once the window has
            // gone.
            bReturn = false;
        }



        private void listView1_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Raising the handler on a left press also reselects the feature on the map when the
            // clicked row was already selected.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (featureHandler != null)
                {
                    featureHandler();
                }
            }

        }
        #endregion

        private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int index = listView1.SelectedIndex;

            // Steps to the next row and wraps around: with 3 rows, 0→1, 1→2, 2→0. With nothing
            // selected on a non-empty list, the index stays -1.
            if (index > -1 && index < listView1.Items.Count - 1)
            {
                index++;
            }
            else if (index == listView1.Items.Count - 1)
            {
                index = 0;
            }
            listView1.SelectedIndex = index;
        }

        private void btnlist_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the panel that Init starts collapsed.
            if (staPanel.Visibility == Visibility.Visible)
            {
                staPanel.Visibility = Visibility.Collapsed;
            }
            else if (staPanel.Visibility == Visibility.Collapsed)
            {
                staPanel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 主界面显示
        /// </summary>
        public bool ? ShowInMainForm(bool isModel = false)
        {
            this.ShowInTaskbar = false;
            // Under a WPF application, the window is owned by its main window; otherwise it is
            // owned by the WinForms main form's handle, and modeless keyboard interop is turned on
            // so key input reaches the WPF window.
            if (Application.Current != null)
            {
                Owner = Application.Current.MainWindow;
            }
            else
            {
                System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(this);
                helper.Owner = ExtensionShowWindow.MainWinForm.Handle;
                System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(this);
            }
            if (isModel)
            {
                // A modal show returns the dialog result; a modeless show returns true at once.
                return ShowDialog();
            }
            else
            {
                Show();
                return true;
            }
        }
    }


    /// <summary>
    /// 图片的Image控件Source的转换类
    /// </summary>
    public class FeatureConversion
    {
        /// <summary>
        /// 将Bitmap转成ImageSource
        /// </summary>
        public static ImageSource ChangeBitmapToImageSource(Bitmap bitmap)
        {
            // GetHbitmap creates a GDI bitmap that the caller must free; the BitmapSource is built
            // from it, and DeleteObject then frees the handle.
            IntPtr iptr = bitmap.GetHbitmap();

            ImageSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(iptr, IntPtr.Zero,
            System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            if (!DeleteObject(iptr))
            {
                Marshal.FreeCoTaskMem(iptr);
            }

            return bitmapSource;

        }
        /// <summary>
        /// Private backing values, exposed read-only through IMG and OBJECTID for list binding.
        /// </summary>
        private ImageSource img { get; set; }
        private int objectid { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public ImageSource IMG
        {
            get
            {
                return this.img;
            }
        }
        /// <summary>
        /// Frees the GDI handle from GetHbitmap.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        public int OBJECTID
        {
            get
            {
                return this.objectid;
            }
        }
        /// <summary>
        /// The bitmap is converted at once, so the caller can dispose it afterwards.
        /// </summary>
        public FeatureConversion(int oid, System.Drawing.Bitmap img)
        {
            this.objectid = oid;
            this.img = ChangeBitmapToImageSource(img);

        }

        /// <summary>
        /// Takes an image that is already a WPF ImageSource, so no conversion is needed.
        /// </summary>
        public FeatureConversion(int oid, System.Windows.Media.ImageSource img)
        {

            this.img = img;
            this.objectid = oid;
        }
    }
}
