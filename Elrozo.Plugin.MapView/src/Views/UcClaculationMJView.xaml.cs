/*
 * Writes an ellipsoidal area into a chosen area field of every feature in a layer. The constructor
 * keeps the layer only if it is an IFeatureLayer and fills the combo box with its double fields
 * whose names end in MJ, each shown as alias(name). OK parses the name back out of the selected
 * text, walks all features with an update cursor and stores each computed area, showing progress
 * meanwhile.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using KGIS.Framework.AE.ExtensionMethod;
using KGIS.Framework.Platform.Helper;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.ExtensionMethod;
using KGIS.Framework.Utils.Helper;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace Elrozo.Plugin.MapView.Views
{
    /// <summary>
    /// UcClaculationMJView.xaml 的交互逻辑
    /// </summary>
    public partial class UcClaculationMJView : BaseWindow
    {
        /// <summary>
        /// Stays null when the constructor gets something other than an IFeatureLayer; the combo is
        /// then empty, so OK returns at the selection check.
        /// </summary>
        private IFeatureLayer _TarLayer = null;
        public UcClaculationMJView(object pLayer)
        {
            InitializeComponent();
            _TarLayer = null;
            if (pLayer is IFeatureLayer)
            {
                _TarLayer = pLayer as IFeatureLayer;
                IFields fss = _TarLayer.FeatureClass.Fields;
                for (int i = 0; i < fss.FieldCount; i++)
                {
                    IField fs = fss.get_Field(i);
                    if (fs.Name.EndsWith("MJ") == false) continue;

                    // The comparison reads as (Type == Double) == true, so only double fields are
                    // offered.
                    if (fs.Type == esriFieldType.esriFieldTypeDouble == true)
                    {
                        combField.Items.Add(string.Format("{0}({1})", fs.AliasName, fs.Name));
                    }
                }
            }
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            IFeatureCursor fc = null;
            IFeature fe = null;
            try
            {
                if (combField.SelectedItem == null) return;
                
                ProgressHelper.ShowProcessBar("正在进行椭球面积计算......");
                string strFieldName = combField.SelectedItem.ToTrim();
                // Recovers the field name between the last "(" and the last ")", e.g. "面积(TBMJ)"
                // gives "TBMJ".
                strFieldName = strFieldName.Substring(strFieldName.LastIndexOf("(") + 1, strFieldName.LastIndexOf(")") - strFieldName.LastIndexOf("(") - 1);

                // A null filter selects every feature, and false asks for a non-recycling cursor,
                // so each fetched feature is its own object and is released after its update.
                fc = _TarLayer.FeatureClass.Update(null, false);
                int nTotalCount = _TarLayer.FeatureClass.FeatureCount(null);
                ProgressHelper.CountProgress = nTotalCount;
                int i = 0;
                int index = _TarLayer.FeatureClass.FindField(strFieldName);
                while ((fe = fc.NextFeature()) != null)
                {
                    i++;
                    // Progress is pushed every 100 features and on the last one, e.g. 250 features
                    // give updates at 100, 200 and 250.
                    if (i % 100 == 0 || i == nTotalCount)
                    {
                        ProgressHelper.CurrentProgress = i;
                    }


                    // If the field is not found the loop still runs to the end so progress
                    // completes, but nothing is written.
                    if (index == -1) continue;
                    double mj = fe.ShapeCopy.GetEllipseArea();

                    fe.set_Value(index, mj.ToDouble(2));
                    fc.UpdateFeature(fe);
                    ComReleaser.ReleaseCOMObject(fe);
                }
                ProgressHelper.CloseProcessBar();
                this.Close();
            }
            catch(Exception ex)
            {
                // On failure the window stays open; the cursor is still released by the finally
                // block.
                ProgressHelper.CloseProcessBar();
                MessageHelper.Show("椭球面积计算失败！");
                LogAPI.Debug("椭球面积计算时发生异常：");
                LogAPI.Debug(ex);
            }
            finally
            {
                if (fc != null) ComReleaser.ReleaseCOMObject(fc);
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
