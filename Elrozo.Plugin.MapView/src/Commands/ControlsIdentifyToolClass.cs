/*
 * Tool that identifies features under a click or a dragged rectangle in every visible feature
 * layer and shows them in a FrmFeatureAttribute panel. OnClick shows the panel and creates an
 * envelope feedback on the current display; the left-button mouse handlers then start, stretch and
 * stop that feedback. OnMouseUp passes the rectangle, or the release point when no rectangle was
 * drawn, to Identify, which groups hits by layer name and flashes their shapes, and the result
 * goes to the panel. The panel reference is dropped when the panel closes and is rebuilt on next
 * use.
 */
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using KGIS.Framework.Maps;
using KGIS.Framework.Platform;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Helper;
using KGIS.Framework.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Elrozo.Plugin.MapView.Views;

namespace Elrozo.Plugin.MapView.Commands
{
    public class ControlsIdentifyToolClass : BaseTool
    {
        private IHookHelper m_hookHelper;
        /// <summary>
        /// 捕捉一个区域 矩形
        /// </summary>
        private INewEnvelopeFeedback m_NewEnvelopeFeedback;
        /// <summary>
        /// Map-coordinate points of the drag: where the left button went down and its latest
        /// position.
        /// </summary>
        private IPoint fromPoint = null;
        private IPoint toPoint = null;

        // Holds a WPF view: a field of the view's type would stop the class loading where there is no WPF.
        private dynamic frmAttr = null;


        private IViewManager m_ViewManager;

        public override void OnClick()
        {
            try
            {
                // Reuses an open panel and builds a new one after it has been closed.
                if (frmAttr == null)
                {
                    NewAttributePanel();
                }
                frmAttr.ShowPanel();

                // A new feedback on each click, drawing on the display current at that time.
                this.m_NewEnvelopeFeedback = new NewEnvelopeFeedback();
                this.m_NewEnvelopeFeedback.Display = this.m_hookHelper.ActiveView.ScreenDisplay;

                base.OnClick();
            }

            catch (Exception e)
            {
                LogAPI.Debug("点击 查看要素属性 时异常，异常信息如下：");
                LogAPI.Debug(e);
                LogAPI.Debug("点击 查看要素属性 时异常信息结束");
            }
        }

        // The panel is WPF: it is made here, so the tool's own work runs where there is no WPF.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void NewAttributePanel()
        {
            // The panel gets the hook helper, and its close event clears frmAttr.
            FrmFeatureAttribute panel = new FrmFeatureAttribute(m_hookHelper);
            panel.CloseViewHandler += new EventHandler(FrmAttr_CloseViewHandler);
            frmAttr = panel;
        }

        private void FrmAttr_CloseViewHandler(object sender, EventArgs e)
        {
            // Unhooks and drops the reference, so the next use builds a fresh panel.
            frmAttr.CloseViewHandler -= new EventHandler(FrmAttr_CloseViewHandler);
            frmAttr = null;
        }

        //初始化命令

        public override void OnCreate(object hook)
        {
            try
            {
                if (this.m_hookHelper == null)
                {
                    this.m_hookHelper = new HookHelperClass();
                    this.m_hookHelper.Hook = hook;
                }
            }
            catch (Exception ex)
            {
                // On failure a helper with no hook is kept, so m_hookHelper is not null
                // afterwards.
                this.m_hookHelper = new HookHelperClass();
                this.m_hookHelper.Hook = null;
                LogAPI.Debug("初始化 查看要素属性 命令时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("初始化 查看要素属性 命令时异常信息结束");
            }
        }

        public override void OnDblClick()
        {
            base.OnDblClick();
        }

        public override void OnKeyDown(int keyCode, int shift)
        {
            base.OnKeyDown(keyCode, shift);
        }

        public override void OnKeyUp(int keyCode, int shift)
        {
            base.OnKeyUp(keyCode, shift);
        }

        public override void OnMouseDown(int button, int shift, int x, int y)
        {


            // Only the left button (1) drives the rectangle.
            if (button == 1)
            {
                //得到屏幕坐标并转换为地图坐标  
                fromPoint = this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(x, y);
                if (this.m_NewEnvelopeFeedback != null)
                {
                    this.m_NewEnvelopeFeedback.Start(fromPoint);
                }
            }
            base.OnMouseDown(button, shift, x, y);
        }

        public override void OnMouseMove(int button, int shift, int x, int y)
        {
            if (button == 1)
            {
                //得到屏幕坐标并转换为地图坐标  
                toPoint = this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(x, y);
                if (this.m_NewEnvelopeFeedback != null)
                {
                    this.m_NewEnvelopeFeedback.MoveTo(toPoint);
                }
            }
            base.OnMouseMove(button, shift, x, y);
        }

        public override void OnMouseUp(int button, int shift, int x, int y)
        {
            try
            {
                if (button == 1)
                {
                    //得到屏幕坐标并转换为地图坐标  
                    toPoint = this.m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(x, y);

                    // Every visible feature layer is searched, not only a selected one.
                    List<IFeatureLayer> allLayer = MapsManager.Instance.MapService.GetAllVisibleLayerInMap<IFeatureLayer>();

                    IGeometry pGeometry = m_NewEnvelopeFeedback.Stop();
                    // A click without a drag gives an empty envelope, and the release point is
                    // searched instead.
                    if (pGeometry == null || pGeometry.IsEmpty)
                    {
                        if (toPoint == null || toPoint.IsEmpty)
                            return;

                        pGeometry = toPoint;
                    }

                    Dictionary<string, List<IFeature>> result = Identify(pGeometry, allLayer);
                    //显示查询窗体
                    if (frmAttr == null)
                    {
                        // A panel closed since OnClick is rebuilt and shown before it gets the
                        // results.
                        NewAttributePanel();

                        frmAttr.ShowPanel();
                    }

                    frmAttr.Identify(result);
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("查看要素属性期间 鼠标抬起 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("查看要素属性期间 鼠标抬起 时异常信息结束");

            }
            base.OnMouseUp(button, shift, x, y);
        }

        public override bool Deactivate()
        {
            if (frmAttr != null)
            {
                // Leaving the tool clears the shown results but keeps the panel.
                frmAttr.ClearData();
            }

            return base.Deactivate();
        }

        public override void Refresh(int hdc)
        {
            base.Refresh(hdc);
        }

        public override string Tooltip
        {
            get
            {
                return base.Tooltip;
            }
        }



        /// <summary>
        /// Asks each layer's IIdentify for hits on the geometry and collects the features per layer
        /// name; null or empty geometry, or a null layer list, returns an empty dictionary with no
        /// flash. Errors are logged and thrown again, so OnMouseUp logs them once more.
        /// </summary>
        public Dictionary<string, List<IFeature>> Identify(IGeometry pGeo, List<IFeatureLayer> pLayers, int buffer = 5)
        {
            Dictionary<string, List<IFeature>> featuresByLayer = new Dictionary<string, List<IFeature>>();
            IArray geoArray = new ESRI.ArcGIS.esriSystem.Array();
            try
            {
                if (pGeo != null && !pGeo.IsEmpty && pLayers != null)
                {
                    foreach (IFeatureLayer pLayer in pLayers)
                    {
                        IIdentify pIdlay = pLayer as IIdentify;
                        if (pIdlay == null)
                            continue;

                        IArray pArrayFeats = pIdlay.Identify(pGeo);
                        if (pArrayFeats == null)
                        {
                            continue;
                        }
                        if (pArrayFeats.Count == 0)
                        { continue; }
                        // Keys are layer names, so layers sharing a name share one list; a layer
                        // gets a key only when it has at least one hit.
                        if (!featuresByLayer.Keys.Contains(pLayer.Name))
                            featuresByLayer.Add(pLayer.Name, new List<IFeature>());
                        for (int i = 0; i < pArrayFeats.Count; i++)
                        {
                            IRowIdentifyObject pRowIdentify = pArrayFeats.get_Element(i) as IRowIdentifyObject;
                            if (pRowIdentify == null)
                            {
                                continue;
                            }

                            IFeature pFeature = pRowIdentify.Row as IFeature;
                            featuresByLayer[pLayer.Name].Add(pFeature);

                            // Features with empty shapes are listed but not flashed.
                            if (!pFeature.ShapeCopy.IsEmpty)
                            {
                                geoArray.Add(pFeature.ShapeCopy);
                            }
                        }

                    }

                    if (geoArray.Count > 0)
                    {
                        FlashShapeArray(m_hookHelper, geoArray);
                    }
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("查看要素属性期间 根据线捕捉要素 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("查看要素属性期间 根据线捕捉要素 时异常信息结束");
                throw ex;
            }
            return featuresByLayer;
        }




        /// <summary>
        /// DoEvents lets waiting window messages run before the hook actions flash all gathered
        /// shapes together.
        /// </summary>
        public static void FlashShapeArray(IHookHelper hookHelper, IArray geoArray)
        {
            IHookActions pHookAction = hookHelper as IHookActions;
            Application.DoEvents();
            pHookAction.DoActionOnMultiple(geoArray, esriHookActions.esriHookActionsFlash);
        }
    }
}
