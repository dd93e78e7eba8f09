/*
 * Image-tiled fill pattern whose picture is stored as a data URL in Url, with colour substitutions
 * applied to that picture. The constructor defaults to a scale of 1, draft texture filtering and
 * repeating in both directions. GetImageData turns the URL back into raw image bytes.
 */
using System;
using System.Collections.Generic;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 图片模式
    /// </summary>
    public class CIMTiledPattern:CIMPattern
    {
        /// <summary>
        ///  image/png;base64,
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// 默认1
        /// </summary>
        public int ScaleX { get; set; }
        /// <summary>
        /// 尽量同源
        /// </summary>
        public double Height { get; set; }
        /// <summary>
        /// Draft
        /// </summary>
        public string TextureFilter { get; set; }
        /// <summary>
        /// Repeat，SameAsUrl
        /// </summary>
        public string WrapX { get; set; }
        /// <summary>
        /// Repeat，SameAsUrl
        /// </summary>
        public string WrapY { get; set; }
        public List<ColorSubstitution> ColorSubstitutions { get; set; }
        public CIMTiledPattern()
        {
            Type = "CIMTiledPattern";
            ScaleX = 1;
            TextureFilter = "Draft";
            WrapX = "Repeat";
            WrapY = "Repeat";
            ColorSubstitutions = new List<ColorSubstitution>();
        }
        public byte[] GetImageData()
        {
            if(string.IsNullOrEmpty(Url))
            {
                return null;
            }
            // Splitting on ';' and ',' gives three parts for a URL such as
            // 'data:image/bmp;base64,<data>': the media-type prefix, 'base64' and the payload.
            string[] args= Url.Split(new char[] { ';',',' });
            // Any other part count returns null; for example, an extra ';charset=...' parameter
            // gives four parts. A payload that is not valid base64 makes FromBase64String throw
            // FormatException.
            if(args.Length==3)
            {
                return Convert.FromBase64String(args[2]);
            }
            return null;
        }
    }
}
