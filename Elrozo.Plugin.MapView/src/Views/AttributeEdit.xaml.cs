/*
 * Shows one feature's attributes as rows of a property grid in a dockable panel and writes edits
 * back. BindData turns the fields of an IFeature into rows: a combo box with a code list for
 * coded-value domains, and a text box otherwise. On server systems a DLTBBG feature may instead be
 * shown from a DataRow that arrives by platform message and is bound by BindBGTB. Each row's
 * PropertyChanged runs PropertyChangedEvent, which applies LinkageCfg rules to other rows and
 * stores the value on the feature in Data inside an edit operation. A unit picker fills the code
 * and name rows.
 */
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using KGIS.Framework.Maps;
using KGIS.Framework.Platform;
using KGIS.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using KGIS.Framework.Utils.Interface;
using System.Windows.Media;
using System.ComponentModel;
using KGIS.Framework.Views;
using System.Drawing;
using Elrozo.Plugin.MapView.Enum;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Windows.Input;

namespace Elrozo.Plugin.MapView.Views
{
    /// <summary>
    /// AttributeEdit.xaml 的交互逻辑
    /// </summary>
    public partial class AttributeEdit : UserControl, IDockPanel
    {
        public DockStyle _DockAreas;
        /// <summary>
        /// Last object passed to BindData. BindBGTB reads field metadata from it and
        /// PropertyChangedEvent writes values to it. When it is not an IFeature, BindBGTB throws
        /// inside its try and only logs, and PropertyChangedEvent stores nothing.
        /// </summary>
        private object Data { get; set; }
        /// <summary>
        /// Detail row received with a RefreshFeatureProperty message. BindData compares its
        /// OBJECTID with a DLTBBG feature's OBJECTID to decide whether to show this row instead of
        /// the feature's own values. It is only ever assigned, never cleared, so once set, later
        /// DLTBBG features no longer send the GetTBBGDetail request.
        /// </summary>
        private DataRow BGTBData { get; set; }
        /// <summary>
        /// 编辑Engin
        /// </summary>
        private IEngineEditor editor = new EngineEditorClass();
        /// <summary>
        /// Every dictionary entry, loaded once in the constructor. It stays null when the platform
        /// has no DicHelper, and then fields with an empty coded domain get no items.
        /// </summary>
        private List<DataDicTionary> Dics = null;
        public AttributeEdit()
        {
            InitializeComponent();
            this.DockAreas = DockStyle.Left | DockStyle.Right;
            this.FloatSize = new System.Drawing.Size(400, 500);
            this.DefaultArea = DockStyle.Right;
            this.ShowCloseButton = false;
            this.ShowAutoHideButton = true;
            this.Title = "要素属性";

            if (Platform.Instance.DicHelper != null)
            { Dics = Platform.Instance.DicHelper.GetAllDic(); }

            // Subscribed for the control's lifetime, so any RefreshFeatureProperty message
            // carrying a DataRow rebinds the grid, whether or not BindData asked for it.
            Platform.Instance.NotifyMsgEven2 += Instance_NotifyMsgEven2;

        }

        /// <summary>
        /// Acts only on RefreshFeatureProperty messages whose content is a DataRow. The row is kept
        /// in BGTBData for later BindData calls and bound at once; every other message is ignored.
        /// </summary>
        private void Instance_NotifyMsgEven2(NotifyMsgPackage msg)
        {
            if (msg.MsgType == "RefreshFeatureProperty")
            {
                if (msg.Content is DataRow)
                {
                    DataRow row = msg.Content as DataRow;
                    this.BGTBData = row;
                    BindBGTB(row);
                    return;
                }
                
            }
        }

        /// <summary>
        /// Fills the grid from a DataRow instead of the feature's own values. Field metadata
        /// (domain, editability, alias, nullability) comes from the feature in Data; values come
        /// from the row. Columns are matched to feature fields by column name, and columns the
        /// feature lacks get no row. Any exception is logged and leaves the grid as it was.
        /// </summary>
        private void BindBGTB(DataRow row) 
        {
            try
            {
                // A missing or non-numeric OBJECTID throws here and ends the binding through the
                // outer catch.
                int id = Convert.ToInt32(row["OBJECTID"]);
                IFeatureClass fc = MapsManager.Instance.MapService.GetFeatureClassByName("DLTBBG");
                IFeature ffc = fc.GetFeature(id);
                List<Model.PropertyGridDataStruct> Datas = new List<Model.PropertyGridDataStruct>();
                //循环一下datatable 然后转到属性框上面去
                for (int i = 0; i < row.Table.Columns.Count; i++)
                {
                    string csName = row.Table.Columns[i].ColumnName;
                    // The test is upper-cased, so objectid or Shape_Length are skipped as well.
                    if (csName.ToUpper() == "OBJECTID" || csName.ToUpper().Contains("SHAPE") )
                    {
                        continue;
                    }
                    else
                    {
                        IFeature f = this.Data as IFeature;
                        // FindField gives -1 when the feature has no field with this column's
                        // name, and such a column gets no row.
                        int index = f.Fields.FindField(csName);
                        if (index > -1)
                        {

                            IField field = f.Fields.get_Field(index);
                            // Repeats BindData's field filter, so a field whose name contains
                            // _EXTRA stays hidden even when the row has it.
                            if (field.Name.ToUpper() == "SHAPE" || field.Name.ToUpper().Contains("_EXTRA")) continue;
                            var domain = field.Domain;

                            Model.PropertyGridDataStruct MyStruct = new Model.PropertyGridDataStruct();
                            // Defaults for combo box rows: items are displayed by NAME and stored
                            // by CODE. A matching Normal linkage below can override both.
                            MyStruct.DisplayMemberPath = "NAME";
                            MyStruct.ValuePath = "CODE";
                            // A field the geodatabase marks non-editable is always read-only. An
                            // editable one is read-only unless an edit session is running and its
                            // workspace path equals the feature's. For example, an open session on
                            // one path makes rows of a feature from another path read-only.
                            if (!field.Editable)
                            {
                                MyStruct.IsReadOnly = !field.Editable;
                            }
                            else
                            {
                                MyStruct.IsReadOnly = editor.EditState == esriEngineEditState.esriEngineStateNotEditing
                                    || (editor.EditWorkspace != null && editor.EditWorkspace.PathName != (f.Class as IDataset).Workspace.PathName);
                            }
                            MyStruct.AllowNull = field.IsNullable;

                            // The row label is the alias when it has non-blank text, else the
                            // field name. PropertyChangedEvent and the linkage rules find rows by
                            // this label.
                            if (string.IsNullOrWhiteSpace(field.AliasName))
                            {
                                MyStruct.Key = field.Name;
                            }
                            else
                            {
                                MyStruct.Key = field.AliasName;
                            }
                            // Values are shown as trimmed text, so a DBNull cell becomes an empty
                            // string here.
                            if (row[csName] == null)
                            {
                                MyStruct.Value = null;
                            }
                            else
                            {
                                MyStruct.Value = row[csName].ToString().Trim();
                            }

                            // Only coded-value domains give a combo box; range domains and fields
                            // with no domain give a text box.
                            if (domain != null && domain is ICodedValueDomain)
                            {
                                //域枚举转化为comboxedit属性
                                MyStruct.PropertyType = enumPropertyType.ComboBox;
                                // The first linkage rule that names this field as source or target
                                // sets the row's IsGroup; later rules are not checked.
                                if (this.LinkageCfg != null)
                                {
                                    foreach (var link in LinkageCfg)
                                    {
                                        if (field.Name == link.TargetPropertyName ||
                                            field.Name == link.SourcePropertyName)
                                        {
                                            MyStruct.IsGroup = link.IsGroup;
                                            break;
                                        }
                                    }

                                    // A Normal linkage with this field as source and at least one
                                    // non-blank display or value path replaces the NAME and CODE
                                    // paths. The first such rule wins.
                                    var linkageItems = LinkageCfg.FirstOrDefault(w => w.SourcePropertyName == field.Name && w.LinkageType == EnumLinkageType.Normal && (!string.IsNullOrWhiteSpace(w.DisplayMemberPath) || !string.IsNullOrWhiteSpace(w.ValuePath)));
                                    if (linkageItems != null)
                                    {
                                        MyStruct.DisplayMemberPath = linkageItems.DisplayMemberPath;
                                        MyStruct.ValuePath = linkageItems.ValuePath;
                                    }
                                }

                                var temDomian = domain as ICodedValueDomain;
                                //该域属性为空
                                MyStruct.DicData = new List<DataDicTionary>();
                                // A coded-value domain with no codes takes its list from the
                                // platform dictionary instead. The domain name must parse as a
                                // DicTypeEnum member, and TBXHDM is first renamed to TBXHLX. A
                                // name that does not parse throws, is logged, and leaves the row
                                // with an empty list.
                                if (temDomian.CodeCount == 0)
                                {
                                    try
                                    {
                                        if (domain.Name == "TBXHDM")
                                        {
                                            domain.Name = "TBXHLX";
                                        }
                                        DicTypeEnum dicType = (DicTypeEnum)System.Enum.Parse(typeof(DicTypeEnum), domain.Name);
                                        // Both the helper and the cached list must exist;
                                        // otherwise the row keeps its empty list.
                                        if (Platform.Instance.DicHelper != null && Dics != null)
                                        {
                                            MyStruct.DicData = Platform.Instance.DicHelper.GetNoGroupDic(dicType, Dics);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogAPI.Debug($"属性联动 绑定数据期间 转化域名及获取域枚举类型 时异常，异常信息如下：");
                                        LogAPI.Debug(ex);
                                        LogAPI.Debug($"属性联动 绑定数据期间 转化域名及获取域枚举类型 时异常信息结束");

                                    }
                                }
                                else
                                {
                                    // Each domain code becomes one item, with the code's name as
                                    // NAME and the code value's text as CODE.
                                    for (int j = 0; j < temDomian.CodeCount; j++)
                                    {
                                        MyStruct.DicData.Add(new DataDicTionary() { NAME = temDomian.get_Name(j), CODE = temDomian.get_Value(j).ToString() });
                                    }
                                }
                            }
                            else
                            {
                                MyStruct.PropertyType = enumPropertyType.TextBox;
                            }

                            // Rows are rebuilt on every bind, so each handler is attached to a
                            // fresh row object.
                            MyStruct.PropertyChanged += PropertyChangedEvent;
                            
                            Datas.Add(MyStruct);
                        }
                    }
                }

                // Replacing ItemsSource drops the previous rows; an empty list shows an empty
                // grid.
                this.MyPropertyGrid.ItemsSource = Datas;
            }
            catch(Exception ex) 
            {
                LogAPI.Debug("变更图斑信息绑定失败：" + ex.Message);
            }
        }

        /// <summary>
        /// Linkage rules set from outside. When null, combo rows keep the default paths and
        /// IsGroup, and PropertyChangedEvent skips the linkage phase.
        /// </summary>
        public Model.Linkage[] LinkageCfg
        {
            get;
            set;
        }

        /// <summary>
        /// 属性编辑界面绑定数据
        /// </summary>
        /// <param name="obj"></param>
        public void BindData(object obj)
        {
            // A null argument leaves the grid and Data unchanged. Otherwise the object becomes
            // Data before anything else, because BindBGTB and PropertyChangedEvent read it from
            // there. An object that is not an IFeature yields an empty grid.
            if (obj == null) return;
            this.Data = obj;
            {
                List<Model.PropertyGridDataStruct> Datas = new List<Model.PropertyGridDataStruct>();
                if (obj is IFeature)
                {
                    IFeature f = obj as IFeature;
                    IFeatureClass featureClass = f.Class as IFeatureClass;
                    IDataset dataset = featureClass as IDataset;
                    // OBJECTID's field index, read only by the DLTBBG check below.
                    int index =  f.Fields.FindField("OBJECTID");
                    //需要切换到变更图斑界面
                    if (dataset != null && dataset.Name == "DLTBBG" && Platform.Instance.SystemType == KGIS.Framework.Platform.Entity.SystemTypeEnum.Server) 
                    {
                        // For a DLTBBG feature on a server system with no detail row yet, the grid
                        // is left as it was and a GetTBBGDetail message is sent. A
                        // RefreshFeatureProperty reply carrying a DataRow would then be bound by
                        // Instance_NotifyMsgEven2.
                        if (BGTBData == null)
                        {
                            Platform.Instance.SendMsg(new NotifyMsgPackage() { Content = "GetTBBGDetail", MsgType = "GetTBBGDetail" });
                            return;
                        }
                        var id = Convert.ToInt32(f.get_Value(index));
                        var bgTbId = Convert.ToInt32(BGTBData["OBJECTID"]);
                        // The cached row is shown only for the feature with the same OBJECTID. For
                        // example, with a cached OBJECTID 12, clicking feature 12 shows the row,
                        // while feature 13 falls through to its own field values below.
                        if (id == bgTbId)
                        {
                            BindBGTB(BGTBData);
                            return;
                        }
                    }
                    // Fields are walked by index so that get_Value(i) belongs to field i.
                    for (int i = 0; i < f.Fields.FieldCount; i++)
                    {
                        IField field = f.Fields.get_Field(i);
                        if (field.Name.ToUpper() == "SHAPE" || field.Name.ToUpper().Contains("_EXTRA")) continue;
                        var domain = field.Domain;

                        Model.PropertyGridDataStruct MyStruct = new Model.PropertyGridDataStruct();
                        MyStruct.DisplayMemberPath = "NAME";
                        MyStruct.ValuePath = "CODE";
                        // Evaluated only at bind time, so rows bound before an edit session starts
                        // stay read-only until BindData runs again.
                        if (!field.Editable)
                        {
                            MyStruct.IsReadOnly = !field.Editable;
                        }
                        else
                        {
                            MyStruct.IsReadOnly = editor.EditState == esriEngineEditState.esriEngineStateNotEditing
                                || (editor.EditWorkspace != null && editor.EditWorkspace.PathName != (f.Class as IDataset).Workspace.PathName);
                        }
                        MyStruct.AllowNull = field.IsNullable;

                        if (string.IsNullOrWhiteSpace(field.AliasName))
                        {
                            MyStruct.Key = field.Name;
                        }
                        else
                        {
                            MyStruct.Key = field.AliasName;
                        }
                        // DBNull and null both show as no value here, unlike BindBGTB, where a
                        // DBNull cell shows as empty text.
                        if (f.get_Value(i) is DBNull || f.get_Value(i) == null)
                        {
                            MyStruct.Value = null;
                        }
                        else
                        {
                            MyStruct.Value = f.get_Value(i).ToString().Trim();
                        }

                        if (domain != null && domain is ICodedValueDomain)
                        {
                            //域枚举转化为comboxedit属性
                            MyStruct.PropertyType = enumPropertyType.ComboBox;
                            if (this.LinkageCfg != null)
                            {
                                foreach (var link in LinkageCfg)
                                {
                                    if (field.Name == link.TargetPropertyName ||
                                        field.Name == link.SourcePropertyName)
                                    {
                                        MyStruct.IsGroup = link.IsGroup;
                                        break;
                                    }
                                }

                                var linkageItems = LinkageCfg.FirstOrDefault(w => w.SourcePropertyName == field.Name && w.LinkageType == EnumLinkageType.Normal && (!string.IsNullOrWhiteSpace(w.DisplayMemberPath) || !string.IsNullOrWhiteSpace(w.ValuePath)));
                                if (linkageItems != null)
                                {
                                    MyStruct.DisplayMemberPath = linkageItems.DisplayMemberPath;
                                    MyStruct.ValuePath = linkageItems.ValuePath;
                                }
                            }

                            var temDomian = domain as ICodedValueDomain;
                            //该域属性为空
                            MyStruct.DicData = new List<DataDicTionary>();
                            // Same dictionary fallback as in BindBGTB, including the TBXHDM rename
                            // and logging of names that do not parse.
                            if (temDomian.CodeCount == 0)
                            {
                                try
                                {
                                    if (domain.Name == "TBXHDM")
                                    {
                                        domain.Name = "TBXHLX";
                                    }
                                    DicTypeEnum dicType = (DicTypeEnum)System.Enum.Parse(typeof(DicTypeEnum), domain.Name);
                                    if (Platform.Instance.DicHelper != null && Dics != null)
                                    {
                                        MyStruct.DicData = Platform.Instance.DicHelper.GetNoGroupDic(dicType, Dics);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogAPI.Debug($"属性联动 绑定数据期间 转化域名及获取域枚举类型 时异常，异常信息如下：");
                                    LogAPI.Debug(ex);
                                    LogAPI.Debug($"属性联动 绑定数据期间 转化域名及获取域枚举类型 时异常信息结束");

                                }
                            }
                            else
                            {
                                for (int j = 0; j < temDomian.CodeCount; j++)
                                {
                                    MyStruct.DicData.Add(new DataDicTionary() { NAME = temDomian.get_Name(j), CODE = temDomian.get_Value(j).ToString() });
                                }
                            }
                        }
                        else
                        {
                            MyStruct.PropertyType = enumPropertyType.TextBox;
                        }

                        MyStruct.PropertyChanged += PropertyChangedEvent;
                        
                        Datas.Add(MyStruct);
                    }
                }

                // Assigned even when obj is not an IFeature, which leaves the grid with an empty
                // list.
                this.MyPropertyGrid.ItemsSource = Datas;
                 
            }

        }

        /// <summary>
        /// Builds one new T per DataRow by matching public property names to column names
        /// case-insensitively. Properties of type string, int, DateTime, float, double, decimal and
        /// bool, and their nullable forms, are parsed from the cell text. Properties of other types
        /// keep their defaults. T needs a public parameterless constructor for
        /// Activator.CreateInstance.
        /// </summary>
        public static List<T> ToList<T>(DataTable dt)
        {
            // A null or row-less table gives an empty list, not null.
            if (dt == null || dt.Rows.Count == 0)
            {
                return new List<T>();
            }
            var props = typeof(T).GetProperties();
            List<T> data = new List<T>();
            T t = default(T);
            foreach (DataRow r in dt.Rows)
            {
                t = Activator.CreateInstance<T>();

                foreach (var p in props)
                {
                    foreach (DataColumn cell in dt.Columns)
                    {
                        try
                        {
                            if (cell.ColumnName.ToLower().Equals(p.Name.ToLower()))
                            {

                                object val = r[cell.ColumnName];
                                // A null, DBNull or all-space cell leaves the property at its
                                // default value.
                                if (val == null || val is DBNull)
                                    break;

                                if (val.ToString().Replace(" ", "").Length == 0)
                                    break;

                                if (p.PropertyType == typeof(string))
                                    p.SetValue(t, val.ToString(), null);
                                else if (p.PropertyType == typeof(int) || p.PropertyType == typeof(int?))
                                    p.SetValue(t, int.Parse(val.ToString()), null);
                                else if (p.PropertyType == typeof(DateTime) || p.PropertyType == typeof(DateTime?))
                                    p.SetValue(t, DateTime.Parse(val.ToString()), null);
                                else if (p.PropertyType == typeof(float) || p.PropertyType == typeof(float?))
                                    p.SetValue(t, float.Parse(val.ToString()), null);
                                else if (p.PropertyType == typeof(double) || p.PropertyType == typeof(double?))
                                    p.SetValue(t, double.Parse(val.ToString()), null);
                                else if (p.PropertyType == typeof(decimal) || p.PropertyType == typeof(decimal?))
                                    p.SetValue(t, decimal.Parse(val.ToString()), null);
                                else if (p.PropertyType == typeof(bool) || p.PropertyType == typeof(bool?))
                                {
                                    // Text that bool.TryParse rejects gives false only when it is
                                    // exactly "0". Anything else, such as "1" or "Y", gives true.
                                    bool boo = false;
                                    if (bool.TryParse(val.ToString(), out boo))
                                    { p.SetValue(t, boo, null); }
                                    else
                                    {
                                        if (val.ToString().Equals("0"))
                                        {
                                            p.SetValue(t, false, null);
                                        }
                                        else
                                        {
                                            p.SetValue(t, true, null);
                                        }
                                    }
                                }
                                // Stops scanning columns after the first name match for this
                                // property.
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A parse failure, for example "abc" for an int property, propagates
                            // and ends the whole conversion.
                            throw ex;
                        }
                    }
                }
                data.Add(t);
            }
            return data;
        }

        #region 获取连接配置方式
        /// <summary>
        /// 获取连接配置方式
        /// </summary>
        /// <param name="pName"></param>
        /// <returns></returns>
        public static string GetDBConnectionByName(string pName)
        {
            // Reads the system config XML and returns the ConnectionString attribute of the first
            // child of configuration/ConnectionStrings whose Name attribute equals pName. The
            // comparison is case-sensitive, and a match with a blank string is passed over. Any
            // exception, such as a missing file, node or attribute, is swallowed, and like no
            // match it yields an empty string.
            try
            {
                //打开配置文件
                XmlDocument XDoc = new XmlDocument();//创建可扩展标记语言(XML)文档
                string AppApthDir = SysAppPath.GetConfigPath() + SysAppPath.SystemConfigName;
                XDoc.Load(AppApthDir);//加载XML文档    

                XmlNode connection = XDoc.SelectSingleNode("configuration/ConnectionStrings");
                if (connection.ChildNodes != null && connection.ChildNodes.Count > 0)
                {
                    foreach (XmlNode result in connection.ChildNodes)
                    {
                        if (result.Attributes["Name"].Value == pName)
                        {
                            string conString = result.Attributes["ConnectionString"].Value;
                            if (!string.IsNullOrWhiteSpace(conString))
                            {
                                return conString;
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {

            }
            return "";
        }
        #endregion

        /// <summary>
        /// Empties the grid without touching Data or BGTBData, so PropertyChangedEvent returns
        /// early until the next bind.
        /// </summary>
        public void ClearData()
        {
            this.MyPropertyGrid.ItemsSource = null;
        }
        /// <summary>
        /// 标识
        /// </summary>
        private bool isChange { get; set; }
        /// <summary>
        /// 属性改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {       
            // Works in two phases. For non-text rows it applies the linkage rules to other rows.
            // Then, for any row, it writes the row's value to the feature in Data inside an edit
            // operation. Afterwards a RefreshViewAttrTable message carries the feature. Exceptions
            // are logged only.
            try
            {
                // Changes raised by rows of a cleared grid do nothing.
                if (this.MyPropertyGrid.ItemsSource == null) return;
                Model.PropertyGridDataStruct property = (Model.PropertyGridDataStruct)sender;
                if (property != null)
                {
                    if (property.PropertyType != enumPropertyType.TextBox)
                    {
                        if (this.LinkageCfg != null && this.LinkageCfg.Length > 0)
                        {
                            var dicDatas = this.MyPropertyGrid.ItemsSource as List<Model.PropertyGridDataStruct>;
                            //存在联动属性设置
                            var linkages = LinkageCfg.Where(w => w.SourcePropertyName == property.Key || w.SourcePropertyAliasName == property.Key);
                            if (linkages != null)
                            {
                                foreach (var item in linkages)
                                {
                                    // Targets are found by label too, and every row carrying that
                                    // label is updated.
                                    var targetProperty = dicDatas.Where(w => w.Key == item.TargetPropertyName || w.Key == item.TargetPropertyAliasName);
                                    foreach (var _item in targetProperty)
                                    {
                                        switch (item.LinkageType)
                                        {
                                            // Equal copies the source text to the target
                                            // unchanged.
                                            case EnumLinkageType.Equal: _item.Value = property.Value; break;
                                            case EnumLinkageType.KeyValueEqual:
                                                // KeyValueEqual translates between name and code: a
                                                // source holding an item's NAME sets the target to
                                                // its CODE, and one holding a CODE sets it to the
                                                // NAME. If a value matches both lookups, the second
                                                // assignment wins. A null DicData ends the whole
                                                // handler, skipping the feature write and the
                                                // message.
                                                if (property.DicData == null) return;
                                                {
                                                    var temVal = property.DicData.FirstOrDefault(f => f.NAME == property.Value);
                                                    if (temVal != null)
                                                    {
                                                        _item.Value = temVal.CODE;
                                                    }

                                                    temVal = property.DicData.FirstOrDefault(f => f.CODE == property.Value);
                                                    if (temVal != null)
                                                    {
                                                        _item.Value = temVal.NAME;
                                                    }
                                                }
                                                break;
                                            case EnumLinkageType.SubItem:
                                                {
                                                    // SubItem narrows a combo target to the codes under
                                                    // the selected source code, taken from the source
                                                    // row's own list. With source code 3301, items
                                                    // 330101 and 330102 stay and 3301 itself is dropped.
                                                    // A target value not starting with 3301 is cleared.
                                                    if (_item.PropertyType == enumPropertyType.ComboBox)
                                                    {
                                                        var val = property.DicData.FirstOrDefault(f => f.NAME.Equals(property.Value) || f.CODE.Equals(property.Value));
                                                        if (val != null)
                                                        {
                                                            if (!string.IsNullOrWhiteSpace(_item.Value) && !_item.Value.StartsWith(val.CODE))
                                                            {
                                                                _item.Value = "";
                                                            }
                                                            var items = property.DicData.Where(w => w.CODE.StartsWith(val.CODE) && w.CODE != val.CODE);
                                                            if (items != null)
                                                                _item.DicData = items.ToList();
                                                        }
                                                    }
                                                }
                                                break;
                                            default:
                                                // Any other type is a prefix rule. A source starting
                                                // with SourcePropertyValue gives the target
                                                // TargetPropertyValue, unless that is the literal
                                                // Auto, and during an edit session sets the rule's
                                                // IsReadOnly. Otherwise the target is cleared and
                                                // gets the opposite flag even outside a session.
                                                // Example: with prefix 01, source 0101 fills the
                                                // target and source 02 empties it.
                                                if (property.Value.StartsWith(item.SourcePropertyValue))
                                                {
                                                    if (item.TargetPropertyValue != "Auto")
                                                    {
                                                        //自动填充
                                                        _item.Value = item.TargetPropertyValue;
                                                    }
                                                    if (editor.EditState == esriEngineEditState.esriEngineStateEditing)
                                                    {
                                                        _item.IsReadOnly = item.IsReadOnly;
                                                    }
                                                }
                                                else
                                                {
                                                    _item.Value = "";
                                                    _item.IsReadOnly = !item.IsReadOnly;
                                                }
                                                break;
                                        }
                                        // Rows with these two labels always end editable, whatever
                                        // the rules above set.
                                        if (_item.Key == "种植属性代码" || _item.Key == "种植属性名称")
                                        {
                                            _item.IsReadOnly = false;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //修改值
                    //若当前要素可编辑 属性同步修改
                    if (Data is IFeature)
                    {
                        // The label is tried as a field name first, then as an alias, matching how
                        // labels were chosen at bind time.
                        int index = (Data as IFeature).Fields.FindField(property.Key);
                        if (index == -1) index = (Data as IFeature).Fields.FindFieldByAliasName(property.Key);
                        if (index != -1)
                        {
                            object temVal = (Data as IFeature).get_Value(index);
                            //若数据没有变更 跳过
                            if (!temVal.Equals(property.Value))
                            {
                                //若为空 且为null  跳过
                                if (!(temVal is DBNull && string.IsNullOrWhiteSpace(property.Value)))
                                {
                                    // Outside an edit session nothing is stored, but the refresh
                                    // message below is still sent.
                                    if (editor.EditState == esriEngineEditState.esriEngineStateEditing)
                                    {
                                        // set_Value and Store run inside one edit operation, which
                                        // is aborted after logging if either throws.
                                        editor.StartOperation();
                                        try
                                        {
                                            // For this label an empty value is written as DBNull;
                                            // every other field receives the text as is.
                                            if (property.Key == "耕地等别" && string.IsNullOrEmpty(property.Value))
                                            {
                                                (Data as IFeature).set_Value(index, DBNull.Value);
                                            }
                                            else
                                            {
                                                (Data as IFeature).set_Value(index, property.Value);
                                            }
                                            (Data as IFeature).Store();
                                            if (editor.EditState == esriEngineEditState.esriEngineStateEditing)
                                            {
                                                editor.StopOperation("Attribute update");
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            LogAPI.Debug($"属性改变事件中 结束编辑操作期间 时异常，异常信息如下：");
                                            LogAPI.Debug(ex);
                                            LogAPI.Debug($"属性改变事件中 结束编辑操作期间 时异常信息结束");
                                            editor.AbortOperation();
                                        }
                                    }
                                }
                            }
                        }
                    }
                this.MyPropertyGrid.ItemsSource = this.MyPropertyGrid.ItemsSource;
            }


                // Sent after each change that passes the early returns, whether or not a value was
                // stored; the content is null when Data is not an IFeature.
                IFeature feture = Data as IFeature;
                Platform.Instance.SendMsg(new NotifyMsgPackage() { Content = feture, MsgType = "RefreshViewAttrTable" });

            }
            catch (Exception ex)
            {
                LogAPI.Debug($"属性改变事件期间 属性联动异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug($"属性改变事件期间 属性联动异常信息结束");
            }
        }

        /// <summary>
        /// These IDockPanel members are plain stored values. The constructor sets the layout ones,
        /// and ID, DockWidth and DockHeight keep their defaults unless set from outside.
        /// </summary>
        public Guid ID
        {
            get; set;
        }

        public DockStyle DockAreas
        {
            get;
            set;
        }

        public System.Drawing.Size FloatSize
        {
            get;
            set;
        }

        public int DockWidth
        {
            get;
            set;
        }

        public int DockHeight
        {
            get;
            set;
        }
        public DockStyle DefaultArea
        {
            get;
            set;
        }

        public bool ShowCloseButton
        {
            get;
            set;
        }

        public bool ShowAutoHideButton
        {
            get; set;


        }

        public String Title
        {
            get;
            set;


        }

        public event EditDicHandler EditDic;

        /// <summary>
        /// Acts on the grid's selected row rather than on the text box that raised the event. Only
        /// editable unit code rows, matched by label or field name, open the picker, which is built
        /// with 19 for the owner unit row and 12 for the location row.
        /// </summary>
        private void TextBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Model.PropertyGridDataStruct myStruct = this.MyPropertyGrid.SelectedItem as Model.PropertyGridDataStruct;
            if (myStruct != null)
            {
                if (myStruct.IsReadOnly) return;
                if ((myStruct.Key == "权属单位代码" || myStruct.Key == "QSDWDM"))
                {
                    FrmSelectQS frmQS = new FrmSelectQS(19);
                    frmQS.EditDic += new EditDicHandler(frmQS_EditDic);
                    // The callback must be set before ShowSelectQS, which wraps whatever callback
                    // is present at that moment so that it also closes the window.
                    frmQS.SelectedItemChanged = QS_SelectedItemChanged;
                    ShowSelectQS(frmQS);
                }else if (myStruct.Key == "坐落单位代码" || myStruct.Key == "座落单位代码" || myStruct.Key == "ZLDWDM")
                {
                    FrmSelectQS frmQS = new FrmSelectQS(12);
                    frmQS.EditDic += new EditDicHandler(frmQS_EditDic);
                    frmQS.SelectedItemChanged = QS_SelectedItemChanged;
                    ShowSelectQS(frmQS);
                }
            }
        }

        /// <summary>
        /// Shows the unit picker as a dialog; a unit picked with OK fills the rows and closes it.
        /// </summary>
        private void ShowSelectQS(FrmSelectQS frmQS)
        {
            // The window is owned by the window hosting this control and shown modally, so the
            // call returns only after the picker closes.
            Window window = new Window { Title = "选择行政区划", Content = frmQS, Width = 420, Height = 520, Owner = Window.GetWindow(this) };
            Action<KGIS.Framework.Platform.DataDicTionary> picked = frmQS.SelectedItemChanged;
            // The wrapper runs the earlier callback first and closes the window afterwards, so the
            // rows are filled before ShowDialog returns.
            frmQS.SelectedItemChanged = dic => { picked(dic); window.Close(); };
            window.ShowDialog();
        }

        private void frmQS_EditDic(object sender)
        {

        }

        /// <summary>
        /// Uses the grid's selected row, as TextBox_MouseDoubleClick did, and does nothing for a
        /// read-only row or when no row is selected.
        /// </summary>
        public void QS_SelectedItemChanged(KGIS.Framework.Platform.DataDicTionary dic)
        {
            var dicDatas = this.MyPropertyGrid.ItemsSource as List<Model.PropertyGridDataStruct>;
            Model.PropertyGridDataStruct myStruct = this.MyPropertyGrid.SelectedItem as Model.PropertyGridDataStruct;
            if (myStruct != null)
            {
                if (myStruct.IsReadOnly) return;
                if ((myStruct.Key == "权属单位代码" || myStruct.Key == "QSDWDM"))
                {
                    //权利单位代码
                    myStruct.Value = dic.CODE;
                    // The name row is found by label or field name; when it is absent, only the
                    // code changes.
                    Model.PropertyGridDataStruct temStruct = dicDatas.FirstOrDefault(f => f.Key == "权属单位名称" || f.Key == "QSDWMC");
                    if (temStruct != null)
                    {
                        temStruct.Value = dic.NAME;
                    }

                }
                if (myStruct.Key == "坐落单位代码" || myStruct.Key == "座落单位代码" || myStruct.Key == "ZLDWDM")
                {

                    // Location codes are right-padded with zeros to 19 characters. A 12-character
                    // code gets seven zeros appended, and a code of 19 characters or more is kept
                    // as is.
                    myStruct.Value = dic.CODE.PadRight(19, '0');
                    Model.PropertyGridDataStruct temStruct = dicDatas.FirstOrDefault(f => f.Key == "坐落单位名称" || f.Key == "座落单位名称" || f.Key == "ZLDWMC");
                    if (temStruct != null)
                    {
                        temStruct.Value = dic.NAME;
                    }
                }
            }
        }
    }
}
