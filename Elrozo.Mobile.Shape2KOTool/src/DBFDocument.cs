/*
 * Reads a dBase table file into memory and returns its records as a DataTable of string columns.
 * LoadFile must run first: it reads every byte and parses the 32-byte file header into a FileInfo.
 * It then parses the 32-byte field descriptors into the headers list, checking that the declared
 * sizes fit in the buffer. GetData makes one column per descriptor and, for each record, slices
 * out every field at an offset found by adding up the lengths of the fields before it. Text is
 * decoded with UTF-8 when header byte 29 is zero, and with Encoding.Default otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace Elrozo.Mobile.Shape2KOTool
{
    public class DBFDocument : IDisposable
    {
        /// <summary>
        /// FillFileInfo sets this before any field name is decoded, which is why LoadFile calls it
        /// before FillHeadInfos.
        /// </summary>
        Encoding CurrentEncoding = Encoding.Default;
        byte[] dbfBuffer;
        FileInfo fileInfo = new FileInfo();
        List<Header> headers = new List<Header>();
        /// <summary>
        /// Each read builds a new table from the buffer; nothing is cached.
        /// </summary>
        public DataTable Data
        {
            get
            {
                return GetData();
            }
        }

        public DataTable GetData()
        {
            DataTable dataTable = new DataTable();
            foreach (var item in headers)
            {
                DataColumn column = new DataColumn(item.FieldName);
                dataTable.Columns.Add(column);
            }
            int colCount = headers.Count;

            // Record and field numbers are 1-based in the helper methods, hence i + 1 and j + 1.
            for (int i = 0; i < GetRecordCount(); i++)
            {
                DataRow dataRow = dataTable.NewRow();
                for (int j = 0; j < colCount; j++)
                {
                    // The value is the raw decoded field text, padding included, because
                    // GetRecordFieldValue does not trim it.
                    dataRow[j] = GetRecordFieldValue(i + 1, j + 1);
                }
                dataTable.Rows.Add(dataRow);
            }
            return dataTable;
        }

        public void LoadFile(string filename)
        {
            using (FileStream fs = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                dbfBuffer = new byte[fs.Length];
                fs.Read(dbfBuffer, 0, dbfBuffer.Length);
            }
            // The fixed header reads bytes up to offset 31, so 32 bytes is the least that can be
            // parsed.
            if (dbfBuffer.Length < 32)
            {
                throw new InvalidDataException("The file is too short to contain a dBase header.");
            }
            FillFileInfo();
            FillHeadInfos();
        }

        private void FillFileInfo()
        {
            fileInfo.Mark = (char)dbfBuffer[0];

            fileInfo.Year = (char)dbfBuffer[1];
            fileInfo.Mmonth = (char)dbfBuffer[2];
            fileInfo.Day = (char)dbfBuffer[3];

            byte[] temp = new byte[4];
            for (int i = 4; i < 8; i++)
            {
                temp[i - 4] = dbfBuffer[i];
            }
            // BitConverter uses the host byte order, and the header fields are read as
            // little-endian only on a little-endian host.
            fileInfo.RecordCount = BitConverter.ToInt32(temp, 0);

            temp = new byte[2];
            for (int i = 8; i < 10; i++)
            {
                temp[i - 8] = dbfBuffer[i];
            }
            fileInfo.HeaderLength = BitConverter.ToInt16(temp, 0);


            temp = new byte[2];
            for (int i = 10; i < 12; i++)
            {
                temp[i - 10] = dbfBuffer[i];
            }
            fileInfo.RecordLength = BitConverter.ToInt16(temp, 0);

            // The file must hold the whole record area. For example, HeaderLength 97, RecordCount
            // 10 and RecordLength 21 need at least 97 + 210 = 307 bytes. With zero records, the
            // record length is not checked.
            if (fileInfo.HeaderLength < 32 || fileInfo.HeaderLength > dbfBuffer.Length
                || fileInfo.RecordCount < 0 || fileInfo.RecordLength < 0
                || (fileInfo.RecordCount > 0
                    && (fileInfo.RecordLength < 1
                        || fileInfo.HeaderLength + fileInfo.RecordCount * fileInfo.RecordLength > dbfBuffer.Length)))
            {
                throw new InvalidDataException("The dBase header describes more data than the file contains.");
            }

            fileInfo.LanguageDriverID = (char)dbfBuffer[29];
            if (fileInfo.LanguageDriverID == 0)
            {
                CurrentEncoding = Encoding.UTF8;
            }
            // Bytes 11 to 30 are decoded as text, a range that also covers the language driver
            // byte.
            fileInfo.Reserved = CurrentEncoding.GetString(dbfBuffer, 11, 20);
        }
        private void FillHeadInfos()
        {
            int i = 0;
            // Descriptors start at offset 32, one every 32 bytes. The loop stops at the count
            // derived from HeaderLength, or at a descriptor whose first byte is 13. Because that
            // count keeps every descriptor inside HeaderLength, which is already checked against
            // the buffer, the copy below stays in range.
            while (i < GetFieldCount() && dbfBuffer[(i + 1) * 32] != 13)
            {
                byte[] buffer = new byte[32];
                for (int index = (i + 1) * 32; index < (i + 1) * 32 + 32; index++)
                {
                    buffer[index - (i + 1) * 32] = dbfBuffer[index];
                }
                Header fileHeader = new Header();
                FillHeaderInfo(ref fileHeader, buffer, (i + 1) * 32);
                headers.Add(fileHeader);
                i++;
            }
            // The extra 1 is the flag byte that starts each record, so the field lengths plus that
            // byte must fit in RecordLength.
            if (fileInfo.RecordCount > 0 && 1 + headers.Sum(h => (int)h.FieldLength) > fileInfo.RecordLength)
            {
                throw new InvalidDataException("The dBase field lengths exceed the record length.");
            }
        }

        int GetFieldCount()
        {
            // Integer division drops the leftover terminator bytes. For example, a HeaderLength of
            // 97 gives 97 / 32 - 1 = 2 fields.
            return fileInfo.HeaderLength / 32 - 1;
        }

        string GetFieldName(int FieldNum)
        {
            if (FieldNum < 1 || FieldNum > headers.Count)
                return null;
            if (FieldNum < 1)
                return "";
            return headers[FieldNum - 1].FieldName;
        }

        /// <summary>
        /// Only the lower bound is checked here, and GetData passes field numbers from 1 to
        /// headers.Count.
        /// </summary>
        int GetFieldLength(int FieldNum)
        {
            if (FieldNum < 1)
                return -1;
            return headers[FieldNum - 1].FieldLength;
        }

        string GetFieldType(int FieldNum)
        {
            if (FieldNum < 1)
                return "#";
            return headers[FieldNum - 1].FieldType.ToString();
        }

        int GetDecimal(int FieldNum)
        {
            if (FieldNum < 1)
                return -1;
            return headers[FieldNum - 1].Decimal;
        }

        long GetRecordCount()
        {
            return fileInfo.RecordCount;
        }

        int GetRecordLength()
        {
            return fileInfo.RecordLength;
        }

        string GetRecord(int RecordNum)
        {
            if (RecordNum < 1)
            {
                return "";
            }
            // The + 1 skips each record's leading flag byte. For example, HeaderLength 97,
            // RecordLength 21 and record 3 start at 97 + 1 + 2 * 21 = 140.
            int RecordStart = fileInfo.HeaderLength + 1 + (RecordNum - 1) * (GetRecordLength());
            return CurrentEncoding.GetString(dbfBuffer, RecordStart, GetRecordLength() - 1);
        }

        string GetRecordFieldValue(int RecordNum, int FieldNum)
        {
            if (RecordNum < 1 || FieldNum < 1)
            {
                return "";
            }
            int RecordStart = fileInfo.HeaderLength + 1 + (RecordNum - 1) * (GetRecordLength());
            int i = 1;
            // The start comes from adding up the field lengths, not from the stored Offset. With
            // field lengths 10 and 11, field 2 begins 10 bytes after the record start.
            while (i < FieldNum && i <= headers.Count)
            {
                RecordStart += GetFieldLength(i);
                i++;
            }
            return CurrentEncoding.GetString(dbfBuffer, RecordStart, GetFieldLength(FieldNum));
        }
        void FillHeaderInfo(ref Header dbfInfoHeader, byte[] buffer, int position)
        {
            // The 10 name bytes are decoded and their trailing zero padding is trimmed,
            // and a repeated name makes Columns.Add throw.
            dbfInfoHeader.FieldName = this.CurrentEncoding.GetString(buffer, 0, 10).TrimEnd('\0');
            dbfInfoHeader.Reserved1 = (char)buffer[10];
            dbfInfoHeader.FieldType = (char)buffer[11];
            byte[] temp = new byte[4];

            for (int i = 12; i < 16; i++)
            {
                temp[i - 12] = buffer[i];
            }
            dbfInfoHeader.Offset = BitConverter.ToInt32(temp, 0);
            // The length is a single byte, so a field spans at most 255 bytes.
            dbfInfoHeader.FieldLength = (char)buffer[16];
            dbfInfoHeader.Decimal = (char)buffer[17];
            dbfInfoHeader.Reserved = CurrentEncoding.GetString(buffer, 18, 14);
        }
        public void Dispose()
        {
            // Only the byte buffer is dropped, and the parsed headers and fileInfo stay in place.
            dbfBuffer = null;
            GC.Collect();
        }
    }

    /// <summary>
    /// Within this namespace, the name FileInfo refers to this class rather than
    /// System.IO.FileInfo, so the parameterless new FileInfo() above creates this type.
    /// </summary>
    public class FileInfo
    {
        public char Mark;
        /// <summary>
        /// Year, Mmonth and Day hold the raw byte values from header offsets 1 to 3 cast to char,
        /// not digit characters.
        /// </summary>
        public char Year;
        public char Mmonth;
        public char Day;
        /// <summary>
        /// 记录数
        /// (右移，低字节在前，取值范围0~1,048,576；dBase IV中为0~536,870,911)
        /// </summary>
        public long RecordCount;
        /// <summary>
        /// 文件头字节数
        /// </summary>
        public short HeaderLength;
        /// <summary>
        /// 每条记录的字节数
        /// dBase IV中为0~4000，FoxPro2.x及以前版本为0~65,535
        /// </summary>
        public short RecordLength;
        /// <summary>
        /// 保留字节(用0填充)
        /// </summary>
        public string Reserved = string.Empty;
        /// <summary>
        /// 对应code页标识
        /// dbase-iv不支持该属性，填充0；
        /// 1代表"437 USA";
        /// 2代表"850 MultiLingual";
        /// 3代表"1252 Windows ANSI";
        /// 4代表"10000 标准MacIntosh"
        /// </summary>
        public char LanguageDriverID;
    }
}
