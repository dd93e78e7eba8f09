/*
 * Zooms the focus map to the combined extent of its layers. RoomToMap walks the top-level layers
 * and goes into group layers through GetCompositeLayerSideCoordinate. GetLayerSideCoordinate
 * widens four running bounds passed by reference. If no layer contributes, the view falls back to
 * its full extent. Otherwise LocateGeometry fits the bounds to the view's shape, pads them and
 * redraws through PartialRefresh. OnCreate must run before OnClick, because it builds the hook
 * helper that supplies the map.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using System;
using System.Linq;
using KGIS.Framework.Utils;

namespace Elrozo.Plugin.MapView.Commands
{
  /// <summary>
  /// Summary description for ControlsMapFullExtentCommand.
  /// </summary>
  public class ControlsMapFullExtent : ESRI.ArcGIS.SystemUI.ICommand
  {
    #region 成员变量

    private IHookHelper m_hookHelper = null;

    #endregion

    #region ICommand 成员

    /// <summary>
    /// Only the first call attaches a hook; later calls keep the helper bound to the first hook.
    /// </summary>
    public void OnCreate(object hook)
    {
      if (m_hookHelper == null)
      {
        m_hookHelper = new HookHelperClass();
        m_hookHelper.Hook = hook;
      }
    }

    public void OnClick()
    {
      RoomToMap(m_hookHelper.FocusMap);
    }

    #endregion

    /// <summary>
    /// Returns false for a null map, or when a step throws, after logging the exception; otherwise
    /// true, including when it falls back to the full extent.
    /// </summary>
    public bool RoomToMap(IMap pMap)
    {
      try
      {
        if (pMap == null) return false;

        IActiveView pActiveView = pMap as IActiveView;

        #region  计算最大的空间范围

        // Each maximum starts at the smallest double and each minimum at the largest, so the first
        // envelope merged replaces them outright; the check below uses these sentinels to tell
        // that nothing was merged.
        double dlXMax = double.MinValue;
        double dlXMin = double.MaxValue;
        double dlYMax = double.MinValue;
        double dlYMin = double.MaxValue;

        ILayer pLayer = null;
        for (int i = 0; i < pMap.LayerCount; i++)
        {
          pLayer = pMap.get_Layer(i);

          if (pLayer is ICompositeLayer)
          {
            // The group's result is not checked here, so a group that stops early still keeps
            // whatever bounds it merged before stopping.
            this.GetCompositeLayerSideCoordinate(pLayer as ICompositeLayer, ref dlXMax, ref dlXMin, ref dlYMax, ref dlYMin);
          }
          else
          {
            this.GetLayerSideCoordinate(pLayer, ref dlXMax, ref dlXMin, ref dlYMax, ref dlYMin);
          }
        }

        #endregion

        // All four sentinels unchanged means no layer gave an envelope, for example an empty map,
        // or only empty tables and layers named DEFAULT.
        if (dlXMax == double.MinValue && double.MaxValue == dlXMin && double.MinValue == dlYMax && double.MaxValue == dlYMin)
        {  
          pActiveView.Extent = pActiveView.FullExtent;
          this.PartialRefresh(pActiveView);
        }
        else
        {
          // The merged bounds go to LocateGeometry with a ratio of 0.2, so the final view is 1.2
          // times the aspect-corrected size.
          IEnvelope pEnvelope = new EnvelopeClass();
          pEnvelope.XMax = dlXMax;
          pEnvelope.XMin = dlXMin;
          pEnvelope.YMax = dlYMax;
          pEnvelope.YMin = dlYMin;

          //显示数据的最大空间范围
          LocateGeometry(pActiveView, pEnvelope, 0.2);
        }

        return true;
      }
      catch (Exception e)
      {
        LogAPI.Debug(e);

        return false;
      }
      finally
      {
      }
    }

    /// <summary>
    /// 递归计算组合图层内所有图层的空间范围
    /// </summary>
    private bool GetCompositeLayerSideCoordinate(ICompositeLayer pCompositeLayer, ref double dlXMax, ref double dlXMin, ref double dlYMax, ref double dlYMin)
    {
      if (null == pCompositeLayer) return false;

      for (int i = 0; i < pCompositeLayer.Count; i++)
      {
        ILayer pLayer = pCompositeLayer.get_Layer(i);

        if (pLayer is ICompositeLayer)
        {
          // A false from any member, such as a null or invalid layer, ends the scan of the rest of
          // this group and is passed up.
          if (false == this.GetCompositeLayerSideCoordinate(pLayer as ICompositeLayer, ref dlXMax, ref dlXMin, ref dlYMax, ref dlYMin)) return false;
        }
        else
        {
          if (false == this.GetLayerSideCoordinate(pLayer, ref dlXMax, ref dlXMin, ref dlYMax, ref dlYMin)) return false;
        }
      }

      return true;
    }

    /// <summary>
    /// 获取图层空间范围
    /// </summary>
    private bool GetLayerSideCoordinate(ILayer pLayer, ref double dlXMax, ref double dlXMin, ref double dlYMax, ref double dlYMin)
    {
        // Null or invalid layers report failure and add nothing to the bounds.
        if (null == pLayer || false == pLayer.Valid) return false;

        // Layers named DEFAULT, in any letter case, are skipped but still count as success.
        if (pLayer.Name.ToUpper() == "DEFAULT") return true;

        if (pLayer is ITable)
        {
            try
            {
                // Tables with no rows are skipped. If counting rows throws, the error is dropped
                // and the layer's area is merged as usual.
                if ((pLayer as ITable).RowCount(null) == 0)
                {
                    return true;
                }
            }
            catch (Exception ex) { }
        }
        // A layer whose area of interest is null succeeds without changing the bounds.
        IEnvelope pEnvelope = pLayer.AreaOfInterest;
        if (pEnvelope != null)
        {
            dlXMax = System.Math.Max(dlXMax, pEnvelope.XMax);
            dlXMin = System.Math.Min(dlXMin, pEnvelope.XMin);
            dlYMax = System.Math.Max(dlYMax, pEnvelope.YMax);
            dlYMin = System.Math.Min(dlYMin, pEnvelope.YMin);
        }
        return true;
    }

    /// <summary>
    /// 定位几何体
    /// </summary>
    /// <param name="pGeomtry">IGeometry</param>
    /// <param name="pActiveView">IActiveView</param>
    /// <param name="dblRatio">范围扩展比例</param>
    public bool LocateGeometry(IActiveView pActiveView, IGeometry pGeometry, double dblRatio)
    {
      try
      {
        // Returns false for null or empty input, or on any exception, which is dropped without
        // logging.
        if (pGeometry == null || pActiveView == null) return false;
        if (pGeometry.IsEmpty) return false;

        // A point or multipoint has no width or height, so it is simplified and buffered by 100
        // map units to give the ratio and zoom below an area to work with.
        if (pGeometry is IPoint || pGeometry is IMultipoint)
        {
          ITopologicalOperator pTopologicalOperator = pGeometry as ITopologicalOperator;
          pTopologicalOperator.Simplify();
          pGeometry = pTopologicalOperator.Buffer(100);
        }

        IEnvelope pEnvelope = pGeometry.Envelope;
        IPoint pPoint = new PointClass();
        if (pEnvelope != null)
        {
          // The midpoint is taken before resizing so the envelope can be put back on it after the
          // width or height changes.
          pPoint.X = (pEnvelope.XMin + pEnvelope.XMax) / 2;
          pPoint.Y = (pEnvelope.YMin + pEnvelope.YMax) / 2;
        }

        // Only one side grows, to match the view's width-to-height ratio. Example: for a view of
        // 800 by 400 (ratio 2) and data of 100 by 100 (ratio 1), 2 > 1, so the width becomes 100 ×
        // 2 = 200; expanding by 1.2 then gives 240 by 120.
        double dlRadio_1 = pActiveView.Extent.Width / pActiveView.Extent.Height;
        double dlRadio_2 = pEnvelope.Width / pEnvelope.Height;

        if (dlRadio_1 > dlRadio_2)
        {
          pEnvelope.Width = pEnvelope.Height * dlRadio_1;
        }
        else
        {
          pEnvelope.Height = pEnvelope.Width / dlRadio_1;
        }

        // The true argument makes the factors relative, scaling each side by 1 + dblRatio.
        pEnvelope.Expand(1 + dblRatio, 1 + dblRatio, true);
        pEnvelope.CenterAt(pPoint);

        // When the envelope's reference object is not the map's, the envelope is projected into
        // the map's spatial reference before it becomes the extent.
        if (pEnvelope.SpatialReference != pActiveView.FocusMap.SpatialReference)
        {
          pEnvelope.Project(pActiveView.FocusMap.SpatialReference);
        }

        // 先确定空间范围
        pActiveView.Extent = pEnvelope;

        // PartialRefresh only invalidates the drawing phases; UpdateWindow then makes the display
        // repaint at once.
        this.PartialRefresh(pActiveView);
        pActiveView.ScreenDisplay.UpdateWindow();

        return true;
      }
      catch (Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// 部分内容刷新
    /// </summary>
    /// <param name="pActiveview"></param>
    public bool PartialRefresh(IActiveView pActiveView)
    {
      if (pActiveView == null) return false;

      // Invalidates every drawing phase from background to foreground over the current extent,
      // which amounts to a full redraw of the view.
      this.PartialRefresh(pActiveView, esriViewDrawPhase.esriViewBackground | esriViewDrawPhase.esriViewGeography | esriViewDrawPhase.esriViewGeoSelection | esriViewDrawPhase.esriViewGraphics | esriViewDrawPhase.esriViewGraphicSelection | esriViewDrawPhase.esriViewForeground);
      return true;
    }

    /// <summary>
    /// 部分内容刷新
    /// </summary>
    /// <param name="pActiveview"></param>
    public bool PartialRefresh(IActiveView pActiveView, esriViewDrawPhase enumViewDrawPhase)
    {
      if (pActiveView == null) return false;

      pActiveView.PartialRefresh(enumViewDrawPhase, null, pActiveView.Extent);
      return true;
    }

    #region "Unused Properties"
    /// <summary>
    /// These ICommand members return null or zero, so the host gets no caption, tooltip, name or
    /// bitmap from this class.
    /// </summary>
    public string Tooltip
    {
      get
      {
        return null;
      }
    }

    public string Category
    {
      get
      {
        return null;
      }
    }

    public string Message
    {
      get
      {
        return null;
      }
    }

    public string Name
    {
      get
      {
        return null;
      }
    }

    public bool Enabled
    {
      get
      {
        return true;
      }
    }
    public int Bitmap
    {
      get
      {
        return 0;
      }
    }

    public string Caption
    {
      get
      {
        return null;
      }
    }

    public bool Checked
    {
      get
      {
        return false;
      }
    }

    public int HelpContextID
    {
      get
      {
        return 0;
      }
    }
    public string HelpFile
    {
      get
      {
        return null;
      }
    }
    #endregion
  }
}
