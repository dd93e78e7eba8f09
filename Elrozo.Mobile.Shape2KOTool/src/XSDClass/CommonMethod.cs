/*
 * Static helpers for the converter, all working on their arguments with no fields in the class.
 * They cover XML and JSON serialization, mapping shapefile field types to SQLite type names,
 * numeric SDE codes and esriFieldType values, and writing polygon geometry as MULTIPOLYGON text.
 * Image helpers handle base64 round trips, 1-bit conversion and the RGB/HSB colour models.
 * GetAdvDrawingInfoRender rebuilds a renderer's fill symbols through GetCIMSymbolReference, which
 * turns picture fills into 1-bit BMP data with ConvertBase64To1BppBase64. BuildItemInfoTypes
 * derives editing templates from the renderer, using GetTemplate and GetFieldDefaultValue for
 * default attribute values.
 */
using ArcShapeFileDLL;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class CommonMethod
    {
        /// <summary>
        /// 序列化对象为XML
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string SerializerToXml<T>(T obj)
        {
            // typeof(T) is the declared type, so an instance of a derived class passed as T must
            // be known to the serializer, for example through XmlInclude, or Serialize throws
            // InvalidOperationException; SerializerToXmlNoHeder avoids this by using the runtime
            // type.
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            string result;
            using (MemoryStream stream = new MemoryStream())
            {
                // Declaring the xsi, xs and typens prefixes makes the serializer write these names
                // for elements and attributes in those namespaces instead of generated ones.
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
                ns.Add("xs", "http://www.w3.org/2001/XMLSchema");
                ns.Add("typens", "http://www.esri.com/schemas/ArcGIS/10.1");
                serializer.Serialize(stream, obj, ns);
                // ToArray returns every written byte regardless of Position, and the bytes are
                // decoded as UTF-8 into the returned string.
                result = Encoding.UTF8.GetString(stream.ToArray());
            }
            return result;
        }
        /// <summary>
        /// 序列化对象为XML，不生成声明头
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Obj"></param>
        /// <returns></returns>
        public static string SerializerToXmlNoHeder<T>(T Obj)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            //不生成声明头
            settings.OmitXmlDeclaration = true;
            // Encoding.Default is the system code page on .NET Framework and UTF-8 on .NET Core;
            // the writer encodes with it and the bytes are decoded with the same encoding below,
            // so non-ASCII text survives only as far as that encoding covers it.
            settings.Encoding = Encoding.Default;
            string result;
            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(ms, settings))
                {

                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    ns.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
                    ns.Add("xs", "http://www.w3.org/2001/XMLSchema");
                    ns.Add("typens", "http://www.esri.com/schemas/ArcGIS/10.1");
                    // Obj.GetType() uses the runtime type, so a derived object passed through a
                    // base-typed T serializes as itself; Obj must not be null.
                    XmlSerializer serializer = new XmlSerializer(Obj.GetType());
                    serializer.Serialize(writer, Obj, ns);

                }
                // The inner using has already disposed the writer here, which flushes its buffer
                // into ms; reading ms any earlier could miss the end of the document.
                result = Encoding.Default.GetString(ms.ToArray());
            }
            return result;
        }
        /// <summary>
        /// 序列化对象为XML，并保存到文件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="xmlFilePath"></param>
        public static void SerializerToFile<T>(T obj, string xmlFilePath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // FileMode.Create replaces an existing file or creates a new one. No namespace set is
            // passed, so the file gets the serializer's default xsi and xsd declarations instead
            // of the prefixes used above.
            using (Stream stream = File.Open(xmlFilePath, FileMode.Create, FileAccess.Write))
            {
                serializer.Serialize(stream, obj);
            }
        }
        /// <summary>
        /// 反序列化XML为对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static T DeSerializerFromXml<T>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (MemoryStream stream = new MemoryStream())
            {
                // The text is written as UTF-8 bytes and the stream is rewound to 0; without the
                // rewind Deserialize would start at the end and find no root element.
                byte[] bytes = Encoding.UTF8.GetBytes(xml);
                stream.Write(bytes, 0, bytes.Length);
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }
        }
        /// <summary>
        /// 反序列化XML为对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xmlFilePath"></param>
        /// <returns></returns>
        public static T DeSerializerFromFile<T>(string xmlFilePath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // File.OpenRead throws if the file does not exist; the reader takes the encoding from
            // the file's own bytes and declaration.
            using (Stream stream = File.OpenRead(xmlFilePath))
            {
                return (T)serializer.Deserialize(stream);
            }
        }
        /// <summary>
        /// 对象转json字符串
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static string SerializerToJson(object item)
        {
            // Camel-case naming turns SymbolName into 'symbolName', and StringEnumConverter writes
            // enum members by name, for example 'esriLCSButt' instead of its number.
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();
            settings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
            return JsonConvert.SerializeObject(item, settings);
        }
        /// <summary>
        /// 反序列化JSON为对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <returns></returns>
        public static T DeSerializerFromJson<T>(string json)
        {
            // Default settings are used; Json.NET matches property names without regard to case,
            // so the camel-case names written by SerializerToJson still bind.
            return (T)JsonConvert.DeserializeObject(json, typeof(T));
        }
        /// <summary>
        /// 获取字段在Sqlite中的类型
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public static string GetCreateSqlTypeFormShapeField(ShapeFieldInfo field)
        {
            // ToLower makes any spelling such as OBJECTID or ObjectId map to 'integer' before the
            // field type is looked at.
            if (field.FieldName.ToLower() == "objectid")
            {
                return "integer";
            }
            switch (field.FieldType)
            {
                case eFieldType.shpBoolean:
                    return "int16";
                case eFieldType.shpInteger:
                case eFieldType.shpSingle:
                    return "int32";
                case eFieldType.shpLong:
                    return "int64";
                case eFieldType.shpDouble:
                    return "float64";
                case eFieldType.shpDate:
                    return "realdate";
                case eFieldType.shpText:
                    // Text keeps its declared width, so FieldSize 50 gives 'text(50)'; memo fields
                    // get a fixed, very large width instead.
                    return $"text({field.FieldSize})";
                case eFieldType.shpMemo:
                    return "text(100000000)";
                default:
                    // shpNumeric and shpFloat are tested inside default rather than as case
                    // labels: numeric with FieldDecimal 0 becomes int32, numeric with any decimals
                    // becomes float64, and float is always float64.
                    if (field.FieldType == eFieldType.shpNumeric)
                    {
                        if (field.FieldDecimal == 0)
                        {
                            return "int32";
                        }
                        return "float64";
                    }
                    if (field.FieldType == eFieldType.shpFloat)
                    {
                        return "float64";
                    }
                    break;
            }
            // Types not matched above return the literal 'undifine' as the type name.
            return "undifine";
        }

        /// <summary>
        /// 根据具体字段获取sde对应的类型
        /// BOOL = 1
        ///BYTE = 2
        ///FOAT32 = 3
        ///FLOAT64 = 4
        ///TEXT = 5
        ///VECTOR = 6
        ///DATE = 7
        ///SHORT = 8
        ///LONG = 9
        ///CONTROLCODE = 10
        ///BIGINTEGER = 11
        ///string 类型请使用文档类型
        ///INVALID = NaN
        ///DOCUMT2 = 13
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public static int GetFieldSDE_Type(ShapeFieldInfo field)
        {
            // Returns numeric type codes: shpLong gives 11 and shpMemo gives 13, while shpNumeric
            // gives 2 for zero decimals and 4 otherwise.
            switch (field.FieldType)
            {
                case eFieldType.shpBoolean:
                    return 1;
                case eFieldType.shpInteger:
                    return 2;
                case eFieldType.shpLong:
                    return 11;
                case eFieldType.shpSingle:
                case eFieldType.shpDouble:
                    return 4;
                case eFieldType.shpDate:
                    return 7;
                case eFieldType.shpText:
                    return 5;
                case eFieldType.shpMemo:
                    return 13;
                default:
                    if (field.FieldType == eFieldType.shpNumeric)
                    {
                        if (field.FieldDecimal == 0)
                        {
                            return 2;
                        }
                        return 4;
                    }
                    if (field.FieldType == eFieldType.shpFloat)
                    {
                        return 4;
                    }
                    break;
            }
            // Unmatched types fall back to 5, the same code that text fields get.
            return 5;
        }

        /// <summary>
        /// 获取多面对象的字符串
        /// </summary>
        /// <param name="shapeFile"></param>
        /// <returns></returns>
        public static string GetShapeMultiPolygonString(ArcShapeFileDLL.ShapeFiles shapeFile)
        {
            // With no vertices, the WKT empty form is returned rather than brackets with nothing
            // inside.
            if (shapeFile.Vertices == null || shapeFile.Vertices.Count == 0)
            {
                return "MULTIPOLYGON EMPTY";
            }
            StringBuilder sb = new StringBuilder("MULTIPOLYGON ((");
            // Shapefile outer rings run clockwise and holes counter-clockwise: a clockwise part
            // after the first closes the polygon before it and opens a new one, for example
            // "MULTIPOLYGON (((0 0,0 1,1 1,0 0),(…)),((…)))". Ends is inclusive.
            foreach (Part item in shapeFile.Parts)
            {
                // turn sums (x2 - x1) * (y2 + y1) over consecutive vertex pairs. For
                // (0,0),(0,1),(1,1),(0,0) the terms are 0, 2 and -1, so turn is 1 and the ring
                // counts as clockwise.
                double turn = 0;
                for (int i = item.Begins; i < item.Ends; i++)
                {
                    turn += (shapeFile.Vertices[i + 1].X_Cord - shapeFile.Vertices[i].X_Cord) * (shapeFile.Vertices[i + 1].Y_Cord + shapeFile.Vertices[i].Y_Cord);
                }
                // The length test skips the first clockwise ring, because no polygon is open yet
                // to close. A ring with turn 0 or less stays inside the current polygon as a hole.
                if (turn > 0 && sb.Length > "MULTIPOLYGON ((".Length)
                {
                    // At this point the builder ends in '),'; dropping the comma and adding '),('
                    // closes the previous polygon's ring list and opens the next polygon, whose
                    // ring then gets its own '('.
                    sb.Remove(sb.Length - 1, 1).Append("),(");
                }
                sb.Append("(");
                // Unlike the turn loop, this loop includes Ends, so the last vertex is written and
                // a ring stored closed in the source also comes out closed.
                for (int i = item.Begins; i <= item.Ends; i++)
                {
                    // InvariantCulture keeps '.' as the decimal separator, so a culture that
                    // writes ',' cannot merge into the comma-separated coordinate list.
                    sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0} {1},", shapeFile.Vertices[i].X_Cord, shapeFile.Vertices[i].Y_Cord);
                }
                // Drops the comma after the ring's last vertex before closing the ring.
                sb.Remove(sb.Length - 1, 1);
                sb.Append("),");
            }
            // Drops the comma after the last ring; '))' then closes the last polygon and the
            // multipolygon, so a single ring gives 'MULTIPOLYGON (((x y,...)))'.
            sb.Remove(sb.Length - 1, 1);
            sb.Append("))");
            return sb.ToString();
        }
        /// <summary>
        /// 由ShapeFile字段类型转为esri字段类型
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public static esriFieldType ConvertFromShpFieldType(ShapeFieldInfo field)
        {
            // Here shpLong maps to the plain integer type, text and memo both become strings, and
            // unmatched types default to string.
            switch (field.FieldType)
            {
                case eFieldType.shpBoolean:
                    return esriFieldType.esriFieldTypeSmallInteger;
                case eFieldType.shpInteger:
                case eFieldType.shpLong:
                    return esriFieldType.esriFieldTypeInteger;
                case eFieldType.shpSingle:
                case eFieldType.shpDouble:
                    return esriFieldType.esriFieldTypeDouble;
                case eFieldType.shpDate:
                    return esriFieldType.esriFieldTypeDate;
                case eFieldType.shpText:
                    return esriFieldType.esriFieldTypeString;
                case eFieldType.shpMemo:
                    return esriFieldType.esriFieldTypeString;
                default:
                    if (field.FieldType == eFieldType.shpNumeric)
                    {
                        if (field.FieldDecimal == 0)
                        {
                            return esriFieldType.esriFieldTypeInteger;
                        }
                        return esriFieldType.esriFieldTypeDouble;
                    }
                    if (field.FieldType == eFieldType.shpFloat)
                    {
                        return esriFieldType.esriFieldTypeDouble;
                    }
                    break;
            }
            return esriFieldType.esriFieldTypeString;
        }
        public static object GetShpFieldTypeDefaultValue(eFieldType type)
        {
            // Returns an empty string whatever the field type.
            return "";
        }
        /// <summary>
        /// 获取时间对应时间戳
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static long UNIX_TIMESTAMP(DateTime dateTime)
        {
            // Raw ticks are subtracted, so the Kind of dateTime is not converted. Integer division
            // truncates the result to whole seconds: one day after the epoch gives 86400, and 1.9
            // seconds after it gives 1.
            return (dateTime.Ticks - DateTime.Parse("1970-01-01 00:00:00").Ticks) / TimeSpan.TicksPerSecond;
        }
        public static Image GetImageFromBase64(string base64)
        {
            // Null or empty text returns null; text that is not valid base64 makes
            // Convert.FromBase64String throw FormatException.
            if (string.IsNullOrEmpty(base64))
            {
                return null;
            }
            byte[] buffer = Convert.FromBase64String(base64);
            // The MemoryStream is left open because an Image created by Image.FromStream needs its
            // stream for as long as the image lives.
            return Image.FromStream(new MemoryStream(buffer) { Position = 0 });
        }
        public static string GetBase64FromImage(Image img)
        {
            if (img == null)
            {
                return "";
            }
            using (MemoryStream stream = new MemoryStream())
            {
                // Bitmaps created in memory report MemoryBmp as their RawFormat, which has no
                // encoder, so they are written as BMP; loaded images are saved back in their own
                // format.
                if (img.RawFormat.Guid == ImageFormat.MemoryBmp.Guid)
                {
                    img.Save(stream, ImageFormat.Bmp);
                }
                else
                {
                    img.Save(stream, img.RawFormat);
                }

                stream.Position = 0;
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public static string GetBMPBase64FromImage(Image img)
        {
            if (img == null)
            {
                return "";
            }
            // Graphics.FromImage cannot draw on indexed pixel formats, so the copy is 24bpp.
            Bitmap bitmap = new Bitmap(img.Width, img.Height, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                // The target has no alpha channel, so any transparency in img does not reach the
                // BMP output.
                g.DrawImage(img, 0, 0);
            }
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Bmp);
                stream.Position = 0;
                return Convert.ToBase64String(stream.ToArray());
            }
        }
        /// <summary>
        /// 通过Int4颜色数组 RGBA，创建颜色
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        public static Color GetColorFromInt4Color(int[] array)
        {
            // The input is RGBA while Color.FromArgb takes alpha first, so [255, 0, 0, 128]
            // becomes red at alpha 128. A null array or any length other than 4 gives Black, and
            // values outside 0 to 255 make FromArgb throw ArgumentException.
            if (array == null || array.Length != 4)
            {
                return Color.Black;
            }
            return Color.FromArgb(array[3], array[0], array[1], array[2]);
        }

        /// <summary>
        /// 获取int4数组，RGBA
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static int[] GetInt4ColorFromColor(Color color)
        {
            // Inverse of GetColorFromInt4Color: Color.Red gives [255, 0, 0, 255].
            int[] result = new int[4];
            result[0] = color.R;
            result[1] = color.G;
            result[2] = color.B;
            result[3] = color.A;
            return result;
        }

        #region 图片色彩转换
        /// <summary>
        /// 转换图片为黑白，灰度不好控制，白色有部分灰产生
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static Bitmap ConvertTo1Bpp1(Bitmap bmp)
        {
            //计算灰度
            int average = 0;
            // The first pass sums only the blue channel of every pixel to get its mean.
            for (int x = 0; x < bmp.Width; x++)
            {
                for (int y = 0; y < bmp.Height; y++)
                {
                    average += bmp.GetPixel(x, y).B;
                }
            }
            // A bitmap with zero width or zero height divides by zero here.
            average = average / (bmp.Width * bmp.Height);
            for (int x = 0; x < bmp.Width; x++)
            {
                for (int y = 0; y < bmp.Height; y++)
                {
                    //对每个点进行反色和灰度测试
                    int gray = 255 - bmp.GetPixel(x, y).B;
                    // Inverted blue above the mean turns the pixel black, otherwise white. With a
                    // mean of 100, blue 50 gives 205 and black, while blue 200 gives 55 and white.
                    // The input bitmap is changed in place and returned itself.
                    Color newColor = gray > average ? Color.FromArgb(0, 0, 0) : Color.FromArgb(255, 255, 255);
                    bmp.SetPixel(x, y, newColor);

                }
            }
            return bmp;
        }
        /// <summary>
        /// 转换图片为黑白，设置灰度值
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public static Bitmap ConvertTo1Bpp2(Bitmap img)
        {
            int w = img.Width;
            int h = img.Height;
            // A new 1bpp indexed bitmap has a two-entry palette in which bit 0 is black and bit 1
            // is white, so setting a bit below makes that pixel white.
            Bitmap bmp = new Bitmap(w, h, PixelFormat.Format1bppIndexed);
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, w, h),
                ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);
            for (int y = 0; y < h; y++)
            {
                // (w + 7) / 8 rounds up to whole bytes, so w = 10 needs 2 bytes with the last 6
                // bits unused. A fresh array for each row starts zeroed, that is, all black.
                byte[] scan = new byte[(w + 7) / 8];//要复制的size，
                for (int x = 0; x < w; x++)
                {
                    // Pixels with a brightness of 0.5 or more become white; all others stay black.
                    if (img.GetPixel(x, y).GetBrightness() >= 0.5)
                    {
                        // Bits run from the high bit down: x = 0 sets 0x80 of byte 0, and x = 9
                        // sets 0x40 of byte 1.
                        scan[x / 8] |= (byte)(0x80 >> (x % 8));//0x80->0000 0000 1000 0000,和像素点指从右边开始的X坐标
                    }
                }
                //图片资料会对齐(Scan0/4)，对一掐字节造成影响，所以要先设置字节再复制
                Marshal.Copy(scan, 0, data.Scan0 + data.Stride * y, scan.Length);//第二个参数是增量
            }
            // UnlockBits comes after all rows are copied and commits the written rows to the
            // bitmap.
            bmp.UnlockBits(data);
            return bmp;
        }
        /// <summary>
        /// 通过图片获取1bit的baes64
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public static string Get1BppBase64FromImage(Image img)
        {
            // The as cast yields null for an Image that is not a Bitmap, so img must be a Bitmap.
            // The 1bpp result reports MemoryBmp as its raw format, so GetBase64FromImage writes it
            // as BMP.
            Bitmap bmp = ConvertTo1Bpp2(img as Bitmap);
            return GetBase64FromImage(bmp);
        }
        /// <summary>
        /// 转换1 Bit Base64 图片
        /// </summary>
        /// <param name="base64"></param>
        /// <returns></returns>
        public static string ConvertBase64To1BppBase64(string base64)
        {
            // Requires base64 text that decodes to a bitmap image. The result is BMP data, which
            // matches the 'data:image/bmp;base64,' prefix that GetCIMSymbolReference puts before
            // it.
            Image img = GetImageFromBase64(base64);
            return Get1BppBase64FromImage(img);
        }
        #endregion



        /// <summary>
        /// Copies the labels and fields of a SimpleRenderer or UniqueValueRenderer into a new
        /// renderer of the same kind, rebuilding each symbol as a CIM polygon symbol reference; any
        /// other renderer returns null. Every symbol involved must be an FSymbol, because otherwise
        /// the as cast hands null to GetCIMSymbolReference, which reads its Outline.
        /// </summary>
        public static Renderer GetAdvDrawingInfoRender(Renderer itemInfoRender)
        {

            if (itemInfoRender is SimpleRenderer)
            {
                SimpleRenderer Inforender = itemInfoRender as SimpleRenderer;
                SimpleRenderer advrender = new SimpleRenderer();
                advrender.Description = Inforender.Description;
                advrender.Label = Inforender.Label;
                advrender.Symbol = GetCIMSymbolReference(Inforender.Symbol as FSymbol);
                return advrender;
            }
            if (itemInfoRender is UniqueValueRenderer)
            {
                UniqueValueRenderer Inforender = itemInfoRender as UniqueValueRenderer;
                UniqueValueRenderer advrender = new UniqueValueRenderer
                {
                    Field1 = Inforender.Field1,
                    Field2 = Inforender.Field2,
                    Field3 = Inforender.Field3,
                    DefaultLabel = Inforender.DefaultLabel,
                    FieldDelimiter = Inforender.FieldDelimiter
                };
                advrender.DefaultSymbol = GetCIMSymbolReference(Inforender.DefaultSymbol as FSymbol);
                for (int i = 0; i < Inforender.UniqueValueInfos.Count; i++)
                {
                    var item = Inforender.UniqueValueInfos[i];
                    var info = new UniqueValueInfo
                    {
                        Label = item.Label,
                        Description = item.Description,
                        Value = item.Value
                    };
                    var symbol = GetCIMSymbolReference(item.Symbol as FSymbol);
                    // Names count up from Symbol_2 because the default symbol keeps Symbol_1: the
                    // first unique value gets Symbol_2 and the third gets Symbol_4.
                    symbol.SymbolName = "Symbol_" + (i + 2).ToString();
                    info.Symbol = symbol;
                    advrender.UniqueValueInfos.Add(info);
                }
                return advrender;
            }
            return null;
        }

        /// <summary>
        /// Builds the layers in top-to-bottom order: an outline stroke, a picture fill for PFSymbol
        /// only, then a solid background. The background takes the SFSymbol colour, or opaque white
        /// for other fills.
        /// </summary>
        private static CIMSymbolReference GetCIMSymbolReference(FSymbol fSymbol)
        {
            CIMSymbolReference result = new CIMSymbolReference();
            result.SymbolName = "Symbol_1";
            CIMPolygonSymbol symbol = new CIMPolygonSymbol();
            symbol.SymbolLayers = new List<SymbolLayer>();
            CIMFilledStroke outLine = new CIMFilledStroke
            {
                Pattern = new CIMSolidPattern { Color = fSymbol.Outline.Color },
                Width = fSymbol.Outline.Width
            };
            symbol.SymbolLayers.Add(outLine);
            if (fSymbol is PFSymbol)
            {
                PFSymbol pf = fSymbol as PFSymbol;
                CIMFill pfLayer = new CIMFill();
                // The picture is reduced to 1 bit per pixel so it holds only black and white,
                // which the two substitutions below recolour: black becomes the outline colour and
                // white stays white.
                CIMTiledPattern img = new CIMTiledPattern
                {
                    Height = pf.Height,
                    Url = "data:image/bmp;base64," + ConvertBase64To1BppBase64(pf.ImageData)
                };
                img.ColorSubstitutions.Add(new CIMColorSubstitution { NewColor = fSymbol.Outline.Color, OldColor = new int[] { 0, 0, 0, 255 } });
                img.ColorSubstitutions.Add(new CIMColorSubstitution { NewColor = new int[] { 255, 255, 255, 255 }, OldColor = new int[] { 255, 255, 255, 255 } });
                pfLayer.Pattern = img;
                symbol.SymbolLayers.Add(pfLayer);
            }
            CIMFill backLayer = new CIMFill();
            if (fSymbol is SFSymbol)
            {
                SFSymbol sf = fSymbol as SFSymbol;
                backLayer.Pattern = new CIMSolidPattern { Color = sf.Color };
            }
            else
            {
                // Without an SFSymbol colour the background is opaque white, the same white that
                // the picture fill keeps.
                backLayer.Pattern = new CIMSolidPattern { Color = new int[] { 255, 255, 255, 255 } };
            }
            symbol.SymbolLayers.Add(backLayer);
            result.Symbol = symbol;
            return result;
        }

        /// <summary>
        /// Takes integer channels from 0 to 255 and returns [hue in degrees below 360, saturation
        /// 0..1, brightness 0..1]; sorting a copy finds the largest and smallest channel. Pure red
        /// (255,0,0) gives [0, 1, 1] and pure blue (0,0,255) gives [240, 1, 1].
        /// </summary>
        public static float[] rgb2hsb(int rgbR, int rgbG, int rgbB)
        {
            int[] colorInt = { rgbR, rgbG, rgbB };
            Array.Sort(colorInt);
            int rgbMax = colorInt[2];   //最大
            int rgbMin = colorInt[0];   //最小

            float hsbB = (rgbMax / 255f);   //亮度
            float hsbS = (rgbMax == 0 ? 0 : (float)(rgbMax - rgbMin) / rgbMax);   //饱和度
            float hsbH = 0;   //色相
            // The branch is chosen by which channel is largest, testing red first, so a tie such
            // as yellow (255,255,0) takes the red branch: (255 - 0) * 60 / 255 = 60.
            if (rgbMax == rgbR && rgbG >= rgbB)
            {
                hsbH = (rgbG - rgbB) * 60f / (rgbMax - rgbMin) + 0;
            }
            else if (rgbMax == rgbR && rgbG < rgbB)
            {
                hsbH = (rgbG - rgbB) * 60f / (rgbMax - rgbMin) + 360;
            }
            else if (rgbMax == rgbG)
            {
                hsbH = (rgbB - rgbR) * 60f / (rgbMax - rgbMin) + 120;
            }
            else if (rgbMax == rgbB)
            {
                hsbH = (rgbR - rgbG) * 60f / (rgbMax - rgbMin) + 240;
            }
            // When all channels are equal, max - min is 0 and the float division gives 0/0 = NaN;
            // the hue is then set to 0, so greys come out as [0, 0, brightness].
            if (float.IsNaN(hsbH)) hsbH = 0;
            return new[] { hsbH, hsbS, hsbB };
        }

        public static float[] rgb2hsb(Color color)
        {

            return rgb2hsb(color.R, color.G, color.B);
        }


        /// <summary>
        /// Inverse of rgb2hsb, taking the same [h, s, v] order. i is the 60-degree sector, f the
        /// position inside it, and p, q and t the channel levels that the sector picks from. For h
        /// = 240, s = 1, v = 1 this gives i = 4, f = 0, p = 0 and t = 0, so the colour is (0, 0,
        /// 255).
        /// </summary>
        public static Color hsb2rgb(float h, float s, float v)
        {
            float r = 0, g = 0, b = 0;
            int i = (int)((h / 60) % 6);
            float f = (h / 60) - i;
            float p = v * (1 - s);
            float q = v * (1 - f * s);
            float t = v * (1 - (1 - f) * s);
            switch (i)
            {
                case 0:
                    r = v;
                    g = t;
                    b = p;
                    break;
                case 1:
                    r = q;
                    g = v;
                    b = p;
                    break;
                case 2:
                    r = p;
                    g = v;
                    b = t;
                    break;
                case 3:
                    r = p;
                    g = q;
                    b = v;
                    break;
                case 4:
                    r = t;
                    g = p;
                    b = v;
                    break;
                case 5:
                    r = v;
                    g = p;
                    b = q;
                    break;
            }

            // Scaling truncates toward zero, so v = 0.5 gives 127; alpha is always 255.
            return Color.FromArgb((int)(r * 255d), (int)(g * 255d), (int)(b * 255d));
        }

        /// <summary>
        /// 创建item信息的类型列表
        /// </summary>
        /// <param name="itemInfo"></param>
        public static void BuildItemInfoTypes(ItemInfo itemInfo)
        {
            // Only unique-value and simple renderers are handled; for any other renderer itemInfo
            // is left unchanged.
            if (itemInfo.DrawingInfo.Renderer is UniqueValueRenderer) // 唯一值渲染器
            {
                UniqueValueRenderer uniqueRender = itemInfo.DrawingInfo.Renderer as UniqueValueRenderer;
                foreach (var item in uniqueRender.UniqueValueInfos)
                {
                    // Each unique value becomes a type whose Id and Name are that value and which
                    // holds its own template. The drawing tool follows the renderer's default
                    // symbol, not the symbol of that value.
                    var uniqueType = new UniqueType
                    {
                        Id = item.Value,
                        Name = item.Value,
                    }; //类型
                    // GetTemplate is called once per value, so every type gets its own template
                    // object instead of sharing one.
                    var template = GetTemplate(itemInfo); //模板
                    if (uniqueRender.DefaultSymbol is MSymbol)
                    {
                        template.DrawingTool = "esriFeatureEditToolPoint";
                    }
                    else if (uniqueRender.DefaultSymbol is FSymbol)
                    {
                        template.DrawingTool = "esriFeatureEditToolPolygon";
                    }
                    else if (uniqueRender.DefaultSymbol is LSymbol)
                    {
                        template.DrawingTool = "esriFeatureEditToolLine";
                    }
                    template.Name = item.Value;
                    template.SetAttributeValue(itemInfo.TypeIdField, item.Value);
                    uniqueType.Templates.Add(template);
                    // Types is not cleared first, so a second call appends another type for each
                    // value.
                    itemInfo.Types.Add(uniqueType);
                }
                itemInfo.Templates.Clear(); //清空默认模板
            }
            else if (itemInfo.DrawingInfo.Renderer is SimpleRenderer) //简单渲染器
            {
                var template = GetTemplate(itemInfo); //模板
                var symbol = (itemInfo.DrawingInfo.Renderer as SimpleRenderer).Symbol;
                // If the symbol is none of MSymbol, FSymbol or LSymbol, the template keeps
                // whatever DrawingTool a new Template has.
                if (symbol is MSymbol)
                {
                    template.DrawingTool = "esriFeatureEditToolPoint";
                }
                else if (symbol is FSymbol)
                {
                    template.DrawingTool = "esriFeatureEditToolPolygon";
                }
                else if (symbol is LSymbol)
                {
                    template.DrawingTool = "esriFeatureEditToolLine";
                }
                template.Name = itemInfo.Name;
                // The item ends with exactly this one template and no types.
                itemInfo.Templates.Clear();
                itemInfo.Templates.Add(template);
                itemInfo.Types.Clear();
            }
        }
        /// <summary>
        /// 获取模板
        /// </summary>
        /// <param name="itemInfo"></param>
        /// <returns></returns>
        private static Template GetTemplate(ItemInfo itemInfo)
        {
            var template = new Template();
            foreach (var item in itemInfo.Fields)
            {
                // The prototype gets one attribute per field, keyed by the field name and holding
                // that type's default from GetFieldDefaultValue.
                template.Prototype.Attributes.Add(item.Name, GetFieldDefaultValue(item.Type));
            }
            return template;
        }
        /// <summary>
        /// 获取字段的默认值
        /// </summary>
        /// <param name="fieldType"></param>
        /// <returns></returns>
        private static object GetFieldDefaultValue(esriFieldType fieldType)
        {
            // Numeric and OID types give a boxed int 0, still an int for Double, and text-like
            // types give a single space. Date, geometry, blob, raster and any unlisted type give
            // null.
            object result = null;
            switch (fieldType)
            {
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                case esriFieldType.esriFieldTypeOID:
                    result = 0;
                    break;
                case esriFieldType.esriFieldTypeString:
                case esriFieldType.esriFieldTypeGUID:
                case esriFieldType.esriFieldTypeGlobalID:
                case esriFieldType.esriFieldTypeXML:
                    result = " ";
                    break;
                case esriFieldType.esriFieldTypeDate:
                case esriFieldType.esriFieldTypeGeometry:
                case esriFieldType.esriFieldTypeBlob:
                case esriFieldType.esriFieldTypeRaster:
                    result = null;
                    break;
            }
            return result;
        }
        /// <summary>
        /// 创建一个图片
        /// </summary>
        /// <param name="fSymbol"></param>
        /// <returns></returns>
        public static Image GetImageFrom(FSymbol fSymbol, int height, int width)
        {
            // radius is half the shorter side less 1 and caps the border. Height 20 and width 30
            // give 9, so an outline width of 12 is cut to 9 and the inner rectangle is 12 by 2 at
            // (9, 9).
            float radius = (height > width ? width : height) / 2f - 1;
            float outlineWidth = (float)fSymbol.Outline.Width;
            Bitmap bmp = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(bmp);
            SolidBrush brush = new SolidBrush(CommonMethod.GetColorFromInt4Color(fSymbol.Outline.Color));
            // The whole image is first painted in the outline colour; the fill drawn inside the
            // inset rectangle leaves that colour showing only as a border.
            g.FillRectangle(brush, 0, 0, width, height);
            if (outlineWidth > radius)
            {
                outlineWidth = radius;
            }
            Brush br = null;
            if (fSymbol is SFSymbol)
            {
                SFSymbol sf = fSymbol as SFSymbol;
                br = new SolidBrush(CommonMethod.GetColorFromInt4Color(sf.Color));


            }
            else if (fSymbol is PFSymbol)
            {
                PFSymbol pf = fSymbol as PFSymbol;
                // A picture fill uses its decoded image as a TextureBrush, which tiles the image
                // over the inner rectangle.
                br = new TextureBrush(GetImageFromBase64(pf.ImageData));
            }
            // Fill symbols other than SFSymbol and PFSymbol return null instead of an image.
            if (br == null) { return null; }
            g.FillRectangle(br, outlineWidth, outlineWidth, width - outlineWidth * 2, height - outlineWidth * 2);
            g.Save();
            g.Dispose();

            return bmp;
        }
        /// <summary>
        /// 获取标注信息
        /// </summary>
        /// <param name="font"></param>
        /// <param name="fontColor"></param>
        /// <param name="fieldName"></param>
        /// <param name="minScale"></param>
        /// <param name="maxScale"></param>
        /// <returns></returns>
        public static LabelingInfo GetLabelInfo(Font font, Color fontColor, string fieldName, int minScale, int maxScale)
        {
            LabelingInfo result = new LabelingInfo();
            // The field name is wrapped in brackets, so 'NAME' gives '[NAME]'.
            result.LabelExpression = $"[{fieldName}]";
            result.MaxScale = maxScale;
            result.MinScale = minScale;
            result.Symbol = new TSSymbol();
            result.Symbol.Color = new int[] { fontColor.R, fontColor.G, fontColor.B, fontColor.A };
            // The font family is named in the en-US culture, so the stored name does not depend on
            // the machine's language. The size is truncated, so 10.5 becomes 10.
            result.Symbol.Font = new ESRIFont { Family = font.FontFamily.GetName(System.Globalization.CultureInfo.GetCultureInfo("en-us").LCID), Size = (int)(font.Size) };
            // Only bold and underline are carried over to the text symbol.
            if (font.Bold)
            {
                result.Symbol.Font.Weight = "bold";
            }
            if (font.Underline)
            {
                result.Symbol.Font.Decoration = "underline";
            }
            return result;
        }
    }
}
