// Stand-in for ArcShapeFileDLL (a shapefile reader), written for this project: only what its code
// calls; the reading is handed to NetTopologySuite.IO.Esri.Shapefile.
using System.Collections.Generic;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Readers;

namespace ArcShapeFileDLL
{
    /// <summary>
    /// One shapefile read record by record. The cursor counts records from 1 and stands on the
    /// first one after OpenShape; EOF turns true when it moves past the last one.
    /// </summary>
    public class ShapeFiles
    {
        public enum eNew { shpOpen }

        /// <summary>Shapefile shape type codes.</summary>
        public enum eShapeType { shpPolygon = 5, shpPolygonZ = 15, shpPolygonM = 25 }

        /// <summary>The same codes as the library's own eFieldType.</summary>
        public enum eFieldType
        {
            shpBoolean = 1, shpInteger = 3, shpLong = 4,
            shpSingle = 6, shpDouble = 7, shpDate = 8, shpText = 10, shpMemo = 12,
            shpNumeric = 19, shpFloat = 20
        }

        private ShapefileReader reader;
        private string path;

        public double xMin, xMax, yMin, yMax;
        public int RecordCount { get; private set; }
        public eShapeType ShapeType { get; private set; }
        public List<ShapeField> ShapeFields { get; } = new List<ShapeField>();
        public int CurrentRecord { get; private set; }
        public bool EOF { get; private set; }

        /// <summary>The current record's points, ring after ring.</summary>
        public List<Vertice> Vertices { get; } = new List<Vertice>();

        /// <summary>The current record's rings: each shell followed by its holes.</summary>
        public List<Part> Parts { get; } = new List<Part>();

        /// <summary>
        /// Opens an existing shapefile; <paramref name="flag"/> is taken and ignored.
        /// </summary>
        public void OpenShape(string shapeFile, eNew mode, bool flag)
        {
            path = shapeFile;
            MoveFirst();
            xMin = reader.BoundingBox.MinX;
            xMax = reader.BoundingBox.MaxX;
            yMin = reader.BoundingBox.MinY;
            yMax = reader.BoundingBox.MaxY;
            RecordCount = reader.RecordCount;
            ShapeType = (eShapeType)(int)reader.ShapeType;
            foreach (DbfField field in reader.Fields)
            {
                ShapeFields.Add(new ShapeField
                {
                    FieldName = field.Name,
                    FieldType = GetFieldType(field.FieldType),
                    FieldSize = (short)field.Length,
                    FieldDecimal = (short)field.NumericScale
                });
            }
        }

        private static eFieldType GetFieldType(DbfType type)
        {
            switch (type)
            {
                case DbfType.Date: return eFieldType.shpDate;
                case DbfType.Numeric: return eFieldType.shpNumeric;
                case DbfType.Float: return eFieldType.shpFloat;
                case DbfType.Logical: return eFieldType.shpBoolean;
                default: return eFieldType.shpText;
            }
        }

        /// <summary>
        /// Opens the file afresh: the reader's Restart fails once the last record has been read.
        /// </summary>
        public void MoveFirst()
        {
            CloseShape();
            reader = Shapefile.OpenRead(path);
            CurrentRecord = 0;
            MoveNext();
        }

        public void MoveNext()
        {
            Vertices.Clear();
            Parts.Clear();
            EOF = !reader.Read(out bool deleted);
            if (EOF)
            {
                return;
            }
            CurrentRecord++;
            // Only polygons are turned into rings; the caller rejects every other shape type.
            for (int i = 0; i < reader.Geometry.NumGeometries; i++)
            {
                if (reader.Geometry.GetGeometryN(i) is Polygon polygon)
                {
                    AddRing(polygon.ExteriorRing);
                    foreach (LineString hole in polygon.InteriorRings)
                    {
                        AddRing(hole);
                    }
                }
            }
        }

        private void AddRing(LineString ring)
        {
            Parts.Add(new Part { Begins = Vertices.Count, Ends = Vertices.Count + ring.NumPoints - 1 });
            foreach (Coordinate c in ring.Coordinates)
            {
                Vertices.Add(new Vertice { X_Cord = c.X, Y_Cord = c.Y });
            }
        }

        public void CloseShape()
        {
            reader?.Dispose();
            reader = null;
        }
    }

    public class ShapeField
    {
        public string FieldName { get; set; }
        public ShapeFiles.eFieldType FieldType { get; set; }
        public short FieldSize { get; set; }
        public short FieldDecimal { get; set; }
    }

    /// <summary>One ring of a record: first and last index into Vertices, both inclusive.</summary>
    public class Part
    {
        public int Begins;
        public int Ends;
    }

    public class Vertice
    {
        public double X_Cord;
        public double Y_Cord;
    }
}
