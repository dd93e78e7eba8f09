using Elrozo.Mobile.Shape2KOTool.XSDClass;
using System.Collections.Generic;
using System.Data;

namespace Elrozo.Mobile.Shape2KOTool.KoDataBase
{
    /// <summary>
    /// 矢量数据
    /// </summary>
    public interface ISpatialDataSource
    {
        /// <summary>
        /// 字段集
        /// 矢量数据字段集
        /// </summary>
        List<ShapeFieldInfo> Fields { get; }

        /// <summary>
        /// 要素数据集的范围
        /// </summary>
        EnvelopeN Extent { get; }

        /// <summary>
        /// 图形类型
        /// </summary>
        esriGeometryType GeometryType { get; }

        /// <summary>
        /// 坐标系统
        /// </summary>
        SpatialRefrenceStruct SpatialReference { get; }

        /// <summary>
        /// 矢量数据的记录的条数
        /// </summary>
        int RecordCount { get; }

        /// <summary>
        /// 打开数据源
        /// </summary>
        /// <returns></returns>
        void Open();

        /// <summary>
        /// 关闭当前数据源
        /// </summary>
        void Close();

        /// <summary>
        /// 去重处理
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        Dictionary<string, int> Distinct(string fieldName);

        /// <summary>
        /// 获取所有的记录
        /// </summary>
        /// <returns></returns>
        DataTable GetAllRecord();

        /// <summary>
        /// 下一条记录
        /// </summary>
        /// <returns></returns>
        DataRow GetNextRecord();

        /// <summary>
        /// 是否文件尾
        /// </summary>
        bool EOF { get; }

        /// <summary>
        /// 重置遍历，回到第一条记录
        /// </summary>
        void Reset();
        /// <summary>
        /// 数据源路径（shp文件完整的路径名）
        /// </summary>
        string DataSourcePath { get; set; }


    }

}
