/*
 * Describes a feature layer as a JSON document and converts it through
 * CommonMethod.SerializerToJson and CommonMethod.DeSerializerFromJson. The constructor presets a
 * polygon Feature Layer with OBJECTID as the object id field, the Query capability and a
 * 1000-record limit. It also creates the extent, the drawing info and the field, type, template
 * and relationship lists. EditFieldsInfo, OwnershipBasedAccessControlForFeatures, GlobalIdField
 * and both scale limits are not set there, so they start as null or 0. Fields holds abstract Field
 * objects, which depend on FieldCreationConverter to come back as FieldWithLength or FieldNomal
 * when Json.NET reads them.
 */
using System.Collections.Generic;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class ItemInfo
    {
        /// <summary>
        /// 版本号
        /// </summary>
        public double CurrentVersion { get; set; }

        /// <summary>
        /// 标识id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 图层名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 图层类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 版权
        /// </summary>
        public string CopyrightText { get; set; }

        /// <summary>
        /// 默认展示
        /// </summary>
        public bool DefaultVisibility { get; set; }

        /// <summary>
        /// 编辑
        /// </summary>
        public EditFieldsInfo EditFieldsInfo { get; set; }

        /// <summary>
        /// 访问控制
        /// </summary>
        public OwnershipBasedAccessControlForFeatures OwnershipBasedAccessControlForFeatures { get; set; }

        /// <summary>
        /// 可以返回变化
        /// </summary>
        public bool SyncCanReturnChanges { get; set; }

        /// <summary>
        /// 关系类
        /// </summary>
        public List<Relationship> Relationships { get; set; }

        /// <summary>
        /// 非版本化
        /// </summary>
        public bool IsDataVersioned { get; set; }

        /// <summary>
        /// 支持回退
        /// </summary>
        public bool SupportsRollbackOnFailureParameter { get; set; }

        /// <summary>
        /// 支持搜索
        /// </summary>
        public bool SupportsStatistics { get; set; }

        /// <summary>
        /// 支持查询
        /// </summary>
        public bool SupportsAdvancedQueries { get; set; }

        /// <summary>
        /// 几何类型
        /// </summary>
        public esriGeometryType GeometryType { get; set; }

        /// <summary>
        /// 最小比例
        /// </summary>
        public int MinScale { get; set; }

        /// <summary>
        /// 最大比例
        /// </summary>
        public int MaxScale { get; set; }

        public Extent Extent { get; set; }

        /// <summary>
        /// 图层展示记录
        /// </summary>
        public DrawingInfo DrawingInfo { get; set; }

        /// <summary>
        /// 是否有M维度
        /// </summary>
        public bool HasM { get; set; }

        /// <summary>
        /// 是否有Z维度
        /// </summary>
        public bool HasZ { get; set; }

        /// <summary>
        /// 允许修改几何图形
        /// </summary>
        public bool AllowGeometryUpdates { get; set; }

        /// <summary>
        /// 是否有附件
        /// </summary>
        public bool HasAttachments { get; set; }

        /// <summary>
        /// HtmlPopup类型
        /// </summary>
        public string HtmlPopupType { get; set; }

        /// <summary>
        /// 对象ID
        /// </summary>
        public string ObjectIdField { get; set; }

        /// <summary>
        /// GlobalID
        /// </summary>
        public string GlobalIdField { get; set; }
        public string DisplayField { get; set; }

        public string TypeIdField { get; set; }

        /// <summary>
        /// 字段列表
        /// </summary>
        public List<Field> Fields { get; set; }
        /// <summary>
        /// Starts empty, and TypeIdField is also empty by default, so no type field is named.
        /// </summary>
        public List<UniqueType> Types { get; set; }

        /// <summary>
        /// 模板
        /// </summary>
        public List<Template> Templates { get; set; }

        public int MaxRecordCount { get; set; }

        /// <summary>
        /// 支持的查询格式
        /// </summary>
        public string SupportedQueryFormats { get; set; }

        public string Capabilities { get; set; }

        /// <summary>
        /// Id starts at 1 and GeometryType at polygon, which matches the polygon DrawingTool that a
        /// new Template uses.
        /// </summary>
        public ItemInfo()
        {
            Id = 1;
            CurrentVersion = 10.22;
            Name = "";
            Type = "Feature Layer";
            Description = "";
            CopyrightText = "";
            DefaultVisibility = true;
            SyncCanReturnChanges = false;
            Relationships = new List<Relationship>();
            SupportsRollbackOnFailureParameter = true;
            SupportsStatistics = true;
            SupportsAdvancedQueries = true;
            GeometryType = esriGeometryType.esriGeometryPolygon;
            // Extent and DrawingInfo start as new objects; DrawingInfo in turn brings a
            // SimpleRenderer holding an SFSymbol.
            Extent = new Extent();
            DrawingInfo = new DrawingInfo();
            AllowGeometryUpdates = true;
            HtmlPopupType = "esriServerHTMLPopupTypeAsHTMLText";
            ObjectIdField = "OBJECTID";
            DisplayField = "";
            TypeIdField = "";
            Fields = new List<Field>();
            Types = new List<UniqueType>();
            // Templates starts empty, and each Template added later defaults to the polygon
            // drawing tool.
            Templates = new List<Template>();
            MaxRecordCount = 1000;
            // The formats are a comma-separated list held in one string, not a collection.
            SupportedQueryFormats = "JSON, AMF";
            Capabilities = "Query";
        }

        /// <summary>
        /// The output form depends entirely on CommonMethod.SerializerToJson; this method adds no
        /// handling of its own.
        /// </summary>
        public string ToJson()
        {
            return CommonMethod.SerializerToJson(this);
        }

        /// <summary>
        /// Returns whatever CommonMethod.DeSerializerFromJson&lt;ItemInfo&gt; produces for the
        /// text, with no further checks here.
        /// </summary>
        public static ItemInfo FromJson(string json)
        {
            return CommonMethod.DeSerializerFromJson<ItemInfo>(json);
        }
    }
}
