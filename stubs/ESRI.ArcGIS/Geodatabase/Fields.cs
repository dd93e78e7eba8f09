// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geodatabase), written for this project: fields, field
// collections and coded-value domains of the stand-in's feature classes.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ESRI.ArcGIS.Geodatabase
{
    public class FieldClass : IField
    {
        public string Name { get; internal set; }
        public string AliasName { get; internal set; }
        public esriFieldType Type { get; internal set; }
        public IDomain Domain { get; internal set; }
        public bool Editable => Type != esriFieldType.esriFieldTypeOID;
        public bool IsNullable => Type != esriFieldType.esriFieldTypeOID;

        internal Type ValueType
        {
            get
            {
                switch (Type)
                {
                    case esriFieldType.esriFieldTypeSmallInteger: return typeof(short);
                    case esriFieldType.esriFieldTypeInteger:
                    case esriFieldType.esriFieldTypeOID: return typeof(int);
                    case esriFieldType.esriFieldTypeSingle: return typeof(float);
                    case esriFieldType.esriFieldTypeDouble: return typeof(double);
                    case esriFieldType.esriFieldTypeDate: return typeof(DateTime);
                    case esriFieldType.esriFieldTypeString: return typeof(string);
                    default: return typeof(object);
                }
            }
        }

        // The value as the engine hands it out for this field: the field's type, DBNull for no value.
        internal object ToValue(object value)
        {
            if (value == null || value is DBNull || (value is string s && s.Length == 0 && Type != esriFieldType.esriFieldTypeString))
                return DBNull.Value;
            Type type = ValueType;
            return type == typeof(object) ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }

    public class FieldsClass : IFields
    {
        private readonly List<FieldClass> fields;

        internal FieldsClass(List<FieldClass> fields)
        {
            this.fields = fields;
        }

        public int FieldCount => fields.Count;
        public IndexedProperty<IField> Field => new IndexedProperty<IField>(get_Field);
        public IField get_Field(int index) => fields[index];
        public int FindField(string Name) => fields.FindIndex(f => string.Equals(f.Name, Name, StringComparison.OrdinalIgnoreCase));
        public int FindFieldByAliasName(string Name) => fields.FindIndex(f => string.Equals(f.AliasName, Name, StringComparison.OrdinalIgnoreCase));
        internal FieldClass this[int index] => fields[index];
    }

    public class CodedValueDomainClass : IDomain, ICodedValueDomain
    {
        internal readonly List<KeyValuePair<string, string>> Codes = new List<KeyValuePair<string, string>>();

        public string Name { get; set; }
        public int CodeCount => Codes.Count;
        public string get_Name(int index) => Codes[index].Value;
        /// <summary>
        /// Codes are always handed out as strings here, whatever the field's type, whereas the
        /// engine gives each coded value in the type of the domain's field, such as an integer for
        /// an integer domain.
        /// </summary>
        public object get_Value(int index) => Codes[index].Key;
    }
}
