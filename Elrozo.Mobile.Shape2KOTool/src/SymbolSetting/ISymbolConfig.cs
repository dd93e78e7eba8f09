/*
 * Contract exposing one read-only Bitmap, SimpleImage, for implementers to supply.
 */
using System.Drawing;

namespace Elrozo.Mobile.Shape2KOTool.SymbolSetting
{
    public interface ISymbolConfig
    {
        /// <summary>
        /// 简单图形
        /// </summary>
        Bitmap SimpleImage { get; }
    }
}
