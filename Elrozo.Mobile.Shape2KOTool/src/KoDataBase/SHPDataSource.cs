/*
 * Reads a polygon shapefile and its matching .dbf as rows of one DataTable. Open checks the files,
 * reads extent, record count and projection, and builds the table's schema. GetNextRecord then
 * reads one attribute row and the current shape, moving the shape reader forward, and GetAllRecord
 * repeats that into the table. DataSourcePath must be set and Open called before any other method,
 * since shapeFile and dbfReader exist only between Open and Close.
 */
using ArcShapeFileDLL;
using Elrozo.Mobile.Shape2KOTool.XSDClass;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Forms.VisualStyles;

namespace Elrozo.Mobile.Shape2KOTool.KoDataBase
{
    /// <summary>
    /// 本地的shp文件数据源
    /// </summary>
    public class SHPDataSource : ISpatialDataSource
    {
        private ShapeFiles shapeFile;   //矢量数据的shp文件操作类
        private DBFReader dbfReader;    //矢量数据的dbf文件操作类

        /// <summary>
        /// 构造方法
        /// </summary>
        public SHPDataSource()
        {
            // These defaults stay in place until Open replaces them: the geometry type is set
            // again there, and the spatial reference only when a .prj matches a known WKT.
            GeometryType = esriGeometryType.esriGeometryPolygon;
            SpatialReference = new SpatialRefrenceStruct();
        }

        /// <summary>
        /// 数据源路径（shp文件完整的路径名）
        /// </summary>
        public string DataSourcePath { get; set; }


        /// <summary>
        /// 数据表
        /// 读取shp和dbf文件获取的数据表(包含Shape字段和用户属性字段)
        /// </summary>
        public DataTable DataTable { get; private set; }

        /// <summary>
        /// 字段集
        /// 数据表的字段集合
        /// </summary>
        public List<ShapeFieldInfo> Fields { get; private set; }


        /// <summary>
        /// 要素数据集的范围
        /// </summary>
        public EnvelopeN Extent { get; private set; }

        /// <summary>
        /// 空间数据集的图形类型
        /// </summary>
        public esriGeometryType GeometryType { get; private set; }

        /// <summary>
        /// 坐标系统
        /// </summary>
        public SpatialRefrenceStruct SpatialReference { get; private set; }

        /// <summary>
        /// 记录数量
        /// </summary>
        public int RecordCount { get; private set; }

        /// <summary>
        /// 打开数据源
        /// </summary>
        /// <returns></returns>
        public void Open()
        {
            if (string.IsNullOrEmpty(DataSourcePath))
            {
                throw new ArgumentNullException();
            }
            if (!File.Exists(DataSourcePath))
            {
                throw new FileNotFoundException("SHP文件不存在");
            }
            // The .dbf and .prj paths are built by changing the extension of the path,
            // so all three files must share one base name.
            string dbfFile = Path.ChangeExtension(DataSourcePath, ".dbf");
            if (!File.Exists(dbfFile))
            {
                throw new FileNotFoundException("DBF文件不存在");
            }

            shapeFile = new ShapeFiles();
            shapeFile.OpenShape(DataSourcePath, ShapeFiles.eNew.shpOpen, false);
            //Shape的范围
            Extent = new EnvelopeN
            {
                XMax = shapeFile.xMax,
                XMin = shapeFile.xMin,
                YMax = shapeFile.yMax,
                YMin = shapeFile.yMin,
            };
            //记录数量
            RecordCount = shapeFile.RecordCount;
            //先判断是否有prj文件
            string prjFile = Path.ChangeExtension(DataSourcePath, ".prj");
            // With no .prj, or a WKT not found in GetAllData (Find returns null), SpatialReference
            // keeps its default; the match ignores letter case but not spacing.
            if (File.Exists(prjFile))
            {
                string wkt = File.ReadAllText(prjFile);
                SpatialRefrenceStruct sr = SpatialRefrenceStruct.GetAllData().Find(p => p.WKT.ToLower() == wkt.ToLower());
                if (sr != null)
                {
                    SpatialReference = sr;
                }
            }

            //查看是否为多边形类型
            if (shapeFile.ShapeType == ShapeFiles.eShapeType.shpPolygon ||
                shapeFile.ShapeType == ShapeFiles.eShapeType.shpPolygonM ||
                shapeFile.ShapeType == ShapeFiles.eShapeType.shpPolygonZ)
            {
                GeometryType = esriGeometryType.esriGeometryPolygon;
                Fields = new List<ShapeFieldInfo>();
                //字段收集 要重新设计OID了，
                foreach (ShapeField sf in shapeFile.ShapeFields)
                {
                    // Any case of "objectid" is renamed in the field list so it does not sit
                    // beside the OBJECTID column added to the table below.
                    if (sf.FieldName.ToLower() == "objectid")
                    {
                        sf.FieldName = "OBJECTID_1";
                    }
                    Fields.Add(new ShapeFieldInfo(sf));
                }
                //构建DataTable
                dbfReader = new DBFReader();
                dbfReader.Open(dbfFile);
                // Clone copies only the attribute schema, no rows. The two appended columns give
                // the order that GetNextRecord relies on: attribute columns, then OBJECTID, then
                // SHAPE.
                DataTable = dbfReader.DataTable.Clone();
                DataTable.Columns.Add("OBJECTID", typeof(int));
                DataTable.Columns.Add("SHAPE", typeof(string));

                // A file with no records starts at end, so GetAllRecord adds no rows.
                EOF = RecordCount == 0;
            }
            else
            {
                throw new Exception("目前只支持多边形类型的数据！");
            }
        }

        /// <summary>
        /// 关闭当前数据源
        /// </summary>
        public void Close()
        {
            // Each reader is closed only if present and then nulled, so a repeated Close does
            // nothing; a later read needs a new Open.
            if (shapeFile != null)
            {
                shapeFile.CloseShape();
                shapeFile = null;
            }
            if (dbfReader != null)
            {
                dbfReader.Close();
                dbfReader = null;
            }
        }


        /// <summary>
        /// Passes straight to the dbf reader, so Open must have run first.
        /// </summary>
        public Dictionary<string, int> Distinct(string fieldName)
        {
            return dbfReader.Distinct(fieldName);
        }

        /// <summary>
        /// 获取所有记录
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllRecord()
        {
            // Rewinding first makes the fill start at the first record whatever was read before,
            // and rewinding after lets the next reader start over. Rows go into the same DataTable
            // without clearing it, so each call appends every record again.
            Reset();
            while (!EOF)
            {
                DataRow dr = GetNextRecord();
                DataTable.Rows.Add(dr);
            }
            Reset();
            return DataTable;
        }

        /// <summary>
        /// 获取下一条记录
        /// 下一条记录的OID是序列号
        /// </summary>
        /// <returns></returns>
        public DataRow GetNextRecord()
        {
            // NewRow only takes the table's schema; the row stays detached until GetAllRecord adds
            // it.
            DataRow dr = DataTable.NewRow();
            DataRow drAttribute = dbfReader.GetNextRecord();
            List<object> values = new List<object>();
            values.AddRange(drAttribute.ItemArray);
            // The shape reader's current record number becomes the OBJECTID value, so the id is
            // that record's position, not a value from the .dbf.
            values.Add(shapeFile.CurrentRecord);
            values.Add(XSDClass.CommonMethod.GetShapeMultiPolygonString(shapeFile));
            // ItemArray is filled by position, so the value count and order must match the columns
            // built in Open.
            dr.ItemArray = values.ToArray();
            // EOF is set only after the current record is built, so the last record is still
            // returned. Only the shape reader is moved here, and only while neither reader is at
            // its end.
            if (shapeFile.EOF || dbfReader.EOF)
            {
                EOF = true;
            }
            else
            {
                shapeFile.MoveNext();
            }
            return dr;
        }

        /// <summary>
        /// 是否文件尾
        /// </summary>
        public bool EOF { get; private set; }

        /// <summary>
        /// 重置遍历，回到第一条记录
        /// </summary>
        public void Reset()
        {
            shapeFile.MoveFirst();
            dbfReader.Reset();
            // EOF is computed again from RecordCount, so an empty source stays at end after a
            // rewind.
            EOF = RecordCount == 0;
        }
    }
}
