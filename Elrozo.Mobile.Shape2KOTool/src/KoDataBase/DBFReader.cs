/*
 * Reads a dBASE-style .dbf table from disk into a System.Data.DataTable. Open parses the file
 * header and the field descriptors, then builds DBFFields and one typed DataTable column per
 * field. GetNextRecord then decodes one record per call into a new DataRow until EOF is set.
 * GetAllRecord drives that loop between two Reset calls, and Distinct counts the values of one
 * field by seeking through the records. All of these share one FileStream and its position, so
 * Open must come first, Reset is needed after Distinct, and Close releases the file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;

namespace Elrozo.Mobile.Shape2KOTool.KoDataBase
{
    class DBFReader
    {
        /// <summary>
        /// dbf 文件结构信息
        /// </summary>
        internal class DBFFileInfo
        {
            /// <summary>
            /// 记录数
            /// </summary>
            public UInt32 RecordCount { get; set; }

            /// <summary>
            /// 头部占用字节数，字段结果文件开始位置
            /// </summary>
            public UInt16 HeaderLength { get; set; }
            /// <summary>
            /// 记录长度
            /// </summary>
            public UInt16 RecordLength { get; set; }
            /// <summary>
            /// 语言版本号
            /// </summary>
            /// <remarks>0为utf-8,87为ANSI，位置29，长度1，有的dbf存储文件这个字节有问题，默认按ansi处理</remarks>
            public byte LanguageDriverID { get; set; } = 0;
        }

        /// <summary>
        /// dbf文件结构
        /// </summary>
        internal class DBFFieldInfo
        {
            /// <summary>
            /// 字段名
            /// </summary>
            public string FieldName { get; set; }
            /// <summary>
            /// 字段类型
            /// </summary>
            public char FieldType { get; set; }

            /// <summary>
            /// 字段长度
            /// </summary>
            public byte Length { get; set; }

            /// <summary>
            /// 精度，表示小数点后位数
            /// </summary>
            public byte Decimal { get; set; }
        }


        /// <summary>
        /// Null until Open and again after Close; every read depends on its current Position, which
        /// Open, Reset, GetNextRecord and Distinct all move.
        /// </summary>
        FileStream fileStream = null;
        public DBFReader()
        {
            // The list is created only here and Open appends to it, so a second Open on the same
            // reader would add that file's fields after the first file's.
            DBFFields = new List<DBFFieldInfo>();
        }

        /// <summary>
        /// 字段个数
        /// </summary>
        public int FiledCount { get; private set; }
        public DBFFileInfo FileInfo { get; set; }
        public List<DBFFieldInfo> DBFFields { get; set; }

        public DataTable DataTable { get; private set; }

        /// <summary>
        /// 打开文件，解析元数信息
        /// </summary>
        /// <param name="dbfFilePath"></param>
        public void Open(string dbfFilePath)
        {
            fileStream = File.Open(dbfFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

            // 第一步，读取dbf文件头
            byte[] headerBytes = new byte[32];
            fileStream.Read(headerBytes, 0, headerBytes.Length);

            // FileInfo must be set before any GetString call, because decoding depends on
            // LanguageDriverID.
            FileInfo = new DBFFileInfo() { HeaderLength = BitConverter.ToUInt16(headerBytes, 8), RecordCount = BitConverter.ToUInt32(headerBytes, 4), RecordLength = BitConverter.ToUInt16(headerBytes, 10), LanguageDriverID = headerBytes[29] };
            // The header holds 32 bytes of file info, 32 per field and a terminator byte, and
            // integer division drops the terminator: a HeaderLength of 97 gives 97 / 32 - 1 = 2
            // fields.
            FiledCount = FileInfo.HeaderLength / 32 - 1;

            DataTable = new DataTable();
            for (int i = 0; i < FiledCount; i++)
            {
                byte[] fieldBytes = new byte[32];
                // read field information
                fileStream.Read(fieldBytes, 0, fieldBytes.Length);

                var fieldInfo = new DBFFieldInfo()
                {
                    FieldName = GetString(CopyByte(fieldBytes, 0, 10)),
                    FieldType = (char)fieldBytes[11],
                    Decimal = fieldBytes[17],
                    Length = fieldBytes[16]
                };

                // The comparison ignores case, so any spelling of objectid becomes OBJECTID_1 both
                // in DBFFields and as the column name, and Distinct must be given the new name.
                if (fieldInfo.FieldName.ToLower() == "objectid")
                {
                    fieldInfo.FieldName = "OBJECTID_1";
                }

                DBFFields.Add(fieldInfo);
                DataTable.Columns.Add(fieldInfo.FieldName, GetFieldType(fieldInfo));
            }
            fileStream.ReadByte(); // skip header terminator
            // This second byte is the first record's deletion flag. When HeaderLength is 32 per
            // field plus 33, the stream is left at HeaderLength + 1, the same offset Reset sets.
            fileStream.ReadByte();
        }

        public static Type GetFieldType(DBFFieldInfo pDBFFieldInfo)
        {
            Type fieldType = typeof(string);
            switch (pDBFFieldInfo.FieldType)
            {
                case 'B':
                case 'C':
                case 'G':
                case 'M':
                    fieldType = typeof(string);
                    break;
                case 'D':
                    fieldType = typeof(DateTime);
                    break;
                case 'F':
                case 'N':
                    // Decimal 0 maps to Int32 up to ten digits, the width integer fields are
                    // written with, and to Int64 for wider fields. Any field with decimals maps to
                    // Double.
                    if (pDBFFieldInfo.Decimal == 0)
                    {
                        fieldType = pDBFFieldInfo.Length <= 10 ? typeof(Int32) : typeof(Int64);
                    }
                    else
                    {
                        fieldType = typeof(Double);
                    }
                    break;
                case 'L':
                    fieldType = typeof(Boolean);
                    break;
               
            }

            return fieldType;
        }

        /// <summary>
        /// 重置记录，返回到第一条记录位置
        /// </summary>
        public void Reset()
        {
            // The + 1 skips the first record's deletion flag. Each RecordLength-byte read in
            // GetNextRecord then ends on the next record's flag, so every read starts at field
            // data.
            fileStream.Position = FileInfo.HeaderLength + 1;
            EOF = FileInfo.RecordCount == 0;
        }
        /// <summary>
        /// 关闭文件，必须调用
        /// </summary>
        public void Close()
        {
            if (fileStream != null)
            {
                fileStream.Close();
                fileStream = null;
            }
        }

        /// <summary>
        /// Expects eight yyyyMMdd characters. Blank bytes give DateTime.MinValue, and any other
        /// text that does not match makes ParseExact throw.
        /// </summary>
        private DateTime GetDataTime(byte[] value)
        {
            string str = GetString(value);
            if (string.IsNullOrEmpty(str))
            {
                return DateTime.MinValue;
            }
             return DateTime.ParseExact(str, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture);
        }

        private int GetINT32(byte[] value)
        {
            return BitConverter.ToInt32(value, 0);
        }
        private int GetINT32(byte value)
        {
            return Convert.ToInt32(value);
        }
        /// <summary>
        /// 复制字节
        /// </summary>
        /// <param name="value"></param>
        /// <param name="start">开始，从0开始</param>
        /// <param name="end">结束，包含结束项</param>
        /// <returns></returns>
        private byte[] CopyByte(byte[] value, int start, int end)
        {
            // end is inclusive, so CopyByte(bytes, 0, 10) returns 11 bytes.
            byte[] newvalue = new byte[end - start + 1];
            for (int i = start; i <= end; i++)
            {
                newvalue[i - start] = value[i];
            }
            return newvalue;
        }
        private string GetString(byte[] value)
        {
            string strValue = string.Empty;
            if (value != null && value.Length > 0)
            {
                if (this.FileInfo.LanguageDriverID == 0)
                {
                    strValue = Encoding.UTF8.GetString(value).Trim();
                }
                else { 
                    strValue = Encoding.Default.GetString(value).Trim(); 
                }
                // Trim does not treat NUL as white space, so NUL padding is removed only here:
                // NAME followed by NUL bytes becomes NAME, while spaces before trailing NULs
                // remain.
                strValue = strValue.TrimEnd('\0');
            }
            return strValue;
        }

        /// <summary>
        /// Only the first byte counts: Y, y, T or t give true, and every other byte gives false.
        /// </summary>
        private bool GetBoolean(byte[] value)
        {
            char b = (char)value[0];
            switch (b)
            {
                case 'Y':
                case 'y':
                case 'T':
                case 't':
                    return true;
            }
            return false;
        }
        /// <summary>
        /// 是否已经读取到末尾
        /// </summary>
        public bool EOF { get; private set; } = false;

        /// <summary>
        /// 读取下一条记录
        /// </summary>
        /// <returns></returns>
        public DataRow GetNextRecord()
        {
            // Read Record Data
            byte[] recordBytes = new byte[FileInfo.RecordLength];
            // EOF is judged from the position after this read. With HeaderLength 97, RecordLength
            // 20 and 2 records, the first read ends at 118, and (118 - 97) / 20 = 1. The second
            // ends at 138, and 41 / 20 = 2 sets EOF.
            fileStream.Read(recordBytes, 0, recordBytes.Length);

            // 判断是否已经读取完成
            if ((fileStream.Position - FileInfo.HeaderLength) / FileInfo.RecordLength >= FileInfo.RecordCount)
            {
                EOF = true;
            }

            // Convert the record length bytes to record structure of the database
            DataRow newRow = DataTable.NewRow();
            // Offset of the current field within recordBytes, since fields lie end to end in
            // DBFFields order.
            int countchar = 0;

            foreach (DBFFieldInfo fieldInfo in DBFFields)
            {
                int endCount = countchar + fieldInfo.Length - 1;
                switch (fieldInfo.FieldType)
                {
                    case 'B':
                    case 'C':
                    case 'E':
                    case 'G':
                    case 'H':
                    case 'I':
                    case 'J':
                    case 'K':
                    case 'M':
                        newRow[fieldInfo.FieldName] = GetString(CopyByte(recordBytes, countchar, endCount));
                        break;
                    case 'D':
                        newRow[fieldInfo.FieldName] = GetDataTime(CopyByte(recordBytes, countchar, endCount));
                        break;
                    case 'F':
                    case 'N':
                        var valueStr1 = GetString(CopyByte(recordBytes, countchar, endCount));
                        if (string.IsNullOrEmpty(valueStr1))
                        { newRow[fieldInfo.FieldName] = 0; }
                        else if (fieldInfo.Decimal == 0)
                        {
                            // Fields with no decimals are parsed as whole numbers, so text
                            // containing a decimal point here makes Convert.ToInt64 throw.
                            newRow[fieldInfo.FieldName] = Convert.ToInt64(valueStr1, CultureInfo.InvariantCulture);
                        }
                        else {
                            // The file writes numbers with a dot, whatever the system's culture.
                            newRow[fieldInfo.FieldName] = Convert.ToDouble(valueStr1, CultureInfo.InvariantCulture);
                        }
                        break;
                    case 'L':
                        newRow[fieldInfo.FieldName] = GetBoolean(CopyByte(recordBytes, countchar, endCount));
                        break;
                    default:
                        newRow[fieldInfo.FieldName] = GetString(CopyByte(recordBytes, countchar, endCount));
                        break;
                }

                countchar += fieldInfo.Length;
            }
            return newRow;
        }

        /// <summary>
        /// 获取某个字段去重后的值，及重复次数
        /// </summary>
        /// <param name="fieldName"></param>
        public Dictionary<string, int> Distinct(string fieldName)
        {
            // Begins at the first record's field data and adds the widths of the fields before the
            // target: with fields of 5 and 8 bytes ahead of it, the target starts 13 bytes further
            // on.
            var offsetStart = FileInfo.HeaderLength + 1;
            DBFFieldInfo targetFieldInfo = null;

            foreach (var fieldInfo in DBFFields)
            {
                if (fieldInfo.FieldName == fieldName)
                {
                    targetFieldInfo = fieldInfo;
                    break;
                }
                offsetStart += fieldInfo.Length;
            }

            if(targetFieldInfo == null)
            { throw new Exception(fieldName + "字段不存在"); }

            Dictionary<string, int> valueCount = new Dictionary<string, int>();

            // The position is not restored afterwards, so Reset must run before GetNextRecord once
            // Distinct has been called.
            fileStream.Position = offsetStart;

            for (ulong recordIndex = 0; recordIndex < FileInfo.RecordCount; recordIndex++)
            {
                byte[] fieldCharsTemp = new byte[targetFieldInfo.Length];
                fileStream.Read(fieldCharsTemp, 0, targetFieldInfo.Length);

                // Values are counted as decoded, trimmed strings whatever the field type, so
                // numbers and dates are grouped by their text.
                var key = GetString(fieldCharsTemp);

                if (valueCount.ContainsKey(key))
                { valueCount[key]++; }
                else
                { valueCount.Add(key, 1); }

                if (recordIndex < FileInfo.RecordCount - 1)
                {
                    // Skipping RecordLength minus the field width lands on the same field in the
                    // next record, and no seek is made after the last record.
                    fileStream.Seek(FileInfo.RecordLength - targetFieldInfo.Length, SeekOrigin.Current);
                }
            }

            return valueCount;
        }

        public DataTable GetAllRecord()
        {
            Reset();

            while (!EOF)
            {
                DataRow dr = GetNextRecord();
                // Rows go into the reader's own DataTable, so each call appends every record
                // again.
                DataTable.Rows.Add(dr);
            }

            Reset();

            return DataTable;
        }

    }
}
