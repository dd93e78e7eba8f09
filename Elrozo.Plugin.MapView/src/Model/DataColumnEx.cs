/*
 * Describes one attribute field for display: its column name, a display name, its geodatabase
 * field type, an editor type string and whether it is read-only.
 */
using System;
using ESRI.ArcGIS.Geodatabase;

namespace Elrozo.Plugin.MapView.Model
{
    /// <summary>
    /// 自定义模型modey
    /// </summary>
    public class DataColumnEx 
    {
        
        public string ColumnName { get; set; }

      
        public string ChineseName { get; set; }
        public esriFieldType Type { get; set; }
        /// <summary>
        ///FTextWell-FTextArea-FCheckBoxSelect-FSelect-FSwitch-FLinkSelect-FTextInput
        /// </summary>
        public string ConfigType { get; set; }
        public bool IsReadOnly { get; set; }
    }
}
