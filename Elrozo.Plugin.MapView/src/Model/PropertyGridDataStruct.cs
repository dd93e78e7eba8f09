/*
 * One row of a property grid: a key and label, a current value, an editor kind and, for
 * drop-downs, a dictionary list with display and value binding paths. It implements
 * INotifyPropertyChanged, but only Value, DicData, DisplayMemberPath, ValuePath and IsReadOnly
 * raise the event. The other properties are auto-properties or, like SelectText, set their field
 * silently, so a bound view sees changes to them only when it reads the object again.
 */
using KGIS.Framework.Platform;

using Elrozo.Plugin.MapView.Enum;

using System.Collections.Generic;
using System.ComponentModel;


namespace Elrozo.Plugin.MapView.Model
{
    public class PropertyGridDataStruct : INotifyPropertyChanged
    {
        /// <summary>
        /// 提示语
        /// </summary>
        public string HeaderToolTip { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 显示语
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// 显示语
        /// </summary>
        public string SelectText
        {
            get{return _SelectText;}
            // Raises no change notification, unlike Value, so a bound control does not learn of a
            // new selection text.
            set 
            {
                _SelectText = value;

            }
        }
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string FontColor { get; set; }
        /// <summary>
        /// Backing fields for SelectText and Value. Value starts null.
        /// </summary>
        string _SelectText, _Value;
        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
                // The null check skips raising the event when no handler is attached. The property
                // name passed must match the property exactly, or bindings will not refresh.
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Value"));
            }
        }
      
        /// <summary>
        /// name位置
        /// </summary>
        public int KeyIndex { get; set; }
        /// <summary>
        /// value位置
        /// </summary>
        public int ValueIndex { get; set; }
        /// <summary>
        /// 类型(1、选择图元,
        ///           2、输入框，
        ///           3、下拉框，
        ///           4、整型输入框
        ///           5、布尔型，
        ///           6、日期型,
        ///           7、选择图元和多行参数,
        ///           8、选择图元和多行(点关联),
        ///           9、选择图元和多行(线关联)
        ///           10、多行参数框
        ///           11、选择图元(只支持线面)
        ///           12、分隔线
        ///           13、几何图元选择图元下拉
        /// )
        /// </summary>
        public enumPropertyType PropertyType { get; set; }
        List<DataDicTionary> _DicData;
        /// <summary>
        /// 枚举的代码
        /// </summary>
        public string DicCode { get; set; }
        /// <summary>
        /// 枚举列表
        /// </summary>
        public List<DataDicTionary> DicData
        {
            get { return _DicData; }
            set
            {
                _DicData = value;
                // Notifies on every assignment, even the same list, so a bound drop-down reloads
                // its items. Changes inside the list raise nothing.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("DicData"));
                }
            }
        }
        private string _DisplayPath;
        /// <summary>
        /// 显示值
        /// </summary>
        public string DisplayMemberPath
        {
            get
            {
                // Empty or whitespace falls back to "NAME". The event reports the raw value that
                // was set, while the getter may return the fallback.
                if (string.IsNullOrWhiteSpace(_DisplayPath)) return "NAME";
                return _DisplayPath;
            }
            set
            {
                _DisplayPath = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("DisplayMemberPath"));
                }
            }
        }
        private string _ValuePath;
        /// <summary>
        /// 作为下拉框时绑定的值
        /// </summary>
        public string ValuePath
        {
            get
            {
                // Falls back to "CODE" in the same way as the display path.
                if (string.IsNullOrWhiteSpace(_ValuePath)) return "CODE";
                return _ValuePath;
            }
            set
            {
                _ValuePath = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ValuePath"));
                }
            }
        }
        bool _IsReadOnly;
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool IsReadOnly
        {
            // Notifies on every set, even when the value is unchanged.
            get { return _IsReadOnly; }
            set
            {
                _IsReadOnly = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsReadOnly"));
                }
            }
        }
        /// <summary>
        /// 允许为空
        /// </summary>
        public bool AllowNull { get; set; }
        /// <summary>
        /// 是否分组
        /// </summary>
        public bool IsGroup { get; set; }
        /// <summary>
        /// A plain auto-property with no notification.
        /// </summary>
        public bool CheckBoxValue { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
