/*
 * Replaces only the caption of the stock ArcGIS Engine clear-selection command with a fixed
 * Chinese string. Every other property, OnCreate and OnClick forward to the base class, so the
 * command's bitmap, category, tooltip, enabled state and its action are the stock command's own.
 */
using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.esriSystem;

namespace Elrozo.Plugin.EngineEditor.Commands.Tools
{
    /// <summary>
    /// Summary description for ControlsClearSelectionCommand.
    /// </summary>
    [ProgId("Elrozo.Plugin.ControlsClearSelectionCommandChinese")]
    [Guid("e885f1c5-0e1e-4af5-9a68-e3e7ca4abd6c")]
    public class ControlsClearSelectionCommandChinese : ESRI.ArcGIS.Controls.ControlsClearSelectionCommandClass
    {
        /// <summary>
        /// Set once in the constructor and returned by Caption. It is protected, so a subclass can
        /// assign different text.
        /// </summary>
        protected string m_caption;
        /// <summary>
        /// 构造函数
        /// </summary>
        public ControlsClearSelectionCommandChinese()
        {
            this.m_caption = "清除所选要素";
        }

        public override int Bitmap
        {
            get
            {
                return base.Bitmap;
            }
        }

        public override string Caption
        {
            get
            {
                // Caption is the only member here that does not defer to the base class.
                return m_caption;
            }
        }

        public override string Category
        {
            get
            {
                return base.Category;
            }
        }

        public override bool Checked
        {
            get
            {
                return base.Checked;
            }
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
        }

        public override int HelpContextID
        {
            get
            {
                return base.HelpContextID;
            }
        }

        public override string HelpFile
        {
            get
            {
                return base.HelpFile;
            }
        }

        public override string Message
        {
            get
            {
                return base.Message;
            }
        }

        public override string Name
        {
            get
            {
                return base.Name;
            }
        }

        public override string Tooltip
        {
            get
            {
                return base.Tooltip;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="hook"></param>
        public override void OnCreate(object hook)
        {
            // The hook goes straight to the base command, which holds all the clearing behaviour.
            base.OnCreate(hook);
        }

        /// <summary>
        /// 处理点击事件
        /// </summary>
        public override void OnClick()
        {
            // The selection is cleared entirely by the base command; this override adds nothing
            // before or after it.
            base.OnClick();
        }
    }
}
