/*
 * Enumerations for geometry types, fill, line and marker styles, field, dataset and feature types,
 * each member set to an explicit integer. Several list members out of numeric order, so the
 * numbers and not the order of declaration define each value. Changing a number changes which
 * member a stored or passed integer maps to.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// With its only member at 0, Plain is also the default value of this enum.
    /// </summary>
    public enum esriArrowMarkerStyle
    {
        esriAMSPlain = 0
    }

    /// <summary>
    /// No member has 8, 10 or 12, so casting those integers gives an unnamed value. SHPDataSource
    /// uses Polygon (4).
    /// </summary>
    public enum esriGeometryType
    {
        esriGeometryAny = 7,
        esriGeometryBag = 17,
        esriGeometryBezier3Curve = 15,
        esriGeometryCircularArc = 14,
        esriGeometryEllipticArc = 16,
        esriGeometryEnvelope = 5,
        esriGeometryLine = 13,
        esriGeometryMultiPatch = 9,
        esriGeometryMultipoint = 2,
        esriGeometryNull = 0,
        esriGeometryPath = 6,
        esriGeometryPoint = 1,
        esriGeometryPolygon = 4,
        esriGeometryPolyline = 3,
        esriGeometryRay = 20,
        esriGeometryRing = 11,
        esriGeometrySphere = 21,
        esriGeometryTriangleFan = 19,
        esriGeometryTriangles = 22,
        esriGeometryTriangleStrip = 18
    }

    public enum esriSimpleFillStyle
    {
        esriSFSBackwardDiagonal = 5,
        esriSFSCross = 6,
        esriSFSDiagonalCross = 7,
        esriSFSForwardDiagonal = 4,
        esriSFSHollow = 1,
        esriSFSHorizontal = 2,
        /// <summary>
        /// Hollow and Null share 1, so converting 1 back to a name may give either one.
        /// </summary>
        esriSFSNull = 1,
        esriSFSSolid = 0,
        esriSFSVertical = 3
    }

    /// <summary>
    /// Values run from 0 to 6 with no gaps, in declaration order.
    /// </summary>
    public enum esriSimpleLineStyle
    {
        esriSLSSolid = 0,
        esriSLSDash = 1,
        esriSLSDot = 2,
        esriSLSDashDot = 3,
        esriSLSDashDotDot = 4,
        esriSLSNull = 5,
        esriSLSInsideFrame = 6
    }

    public enum esriSimpleMarkerStyle
    {
        esriSMSCircle = 0,
        esriSMSSquare = 1,
        esriSMSCross = 2,
        esriSMSX = 3,
        esriSMSDiamond = 4
    }

    public enum esriLineCapStyle
    {
        esriLCSButt = 0,
        esriLCSRound = 1,
        esriLCSSquare = 2
    }

    public enum esriLineJoinStyle
    {
        esriLJSMitre = 0,
        esriLJSRound = 1,
        esriLJSBevel = 2
    }

    public enum esriMarkerFillStyle
    {
        esriMFSGrid = 0,
        esriMFSRandom = 1
    }

    /// <summary>
    /// Numbering starts at 1, so default(esriFieldType), which is 0, has no name.
    /// </summary>
    public enum esriFieldType
    {
        esriFieldTypeSmallInteger = 1,
        esriFieldTypeInteger = 2,
        esriFieldTypeSingle = 3,
        esriFieldTypeDouble = 4,
        esriFieldTypeString = 5,
        esriFieldTypeDate = 6,
        esriFieldTypeOID = 7,
        esriFieldTypeGeometry = 8,
        esriFieldTypeBlob = 9,
        esriFieldTypeRaster = 10,
        esriFieldTypeGUID = 11,
        esriFieldTypeGlobalID = 12,
        esriFieldTypeXML = 13
    }

    /// <summary>
    /// There is no 0 and no 25, so the default value and 25 cast from an integer have no name.
    /// </summary>
    public enum esriDatasetType
    {
        esriDTAny = 1,
        esriDTCadastralFabric = 22,
        esriDTCadDrawing = 15,
        esriDTContainer = 2,
        esriDTFeatureClass = 5,
        esriDTFeatureDataset = 4,
        esriDTGeo = 3,
        esriDTGeometricNetwork = 7,
        esriDTLasDataset = 30,
        esriDTLayer = 27,
        esriDTLocator = 24,
        esriDTMap = 26,
        esriDTMosaicDataset = 29,
        esriDTNetworkDataset = 19,
        esriDTPlanarGraph = 6,
        esriDTRasterBand = 13,
        esriDTRasterCatalog = 16,
        esriDTRasterDataset = 12,
        esriDTRelationshipClass = 11,
        esriDTRepresentationClass = 21,
        esriDTSchematicDataset = 23,
        esriDTStyle = 28,
        esriDTTable = 10,
        esriDTTerrain = 20,
        esriDTText = 9,
        esriDTTin = 14,
        esriDTTool = 18,
        esriDTToolbox = 17,
        esriDTTopology = 8
    }

    /// <summary>
    /// Only 1 and 7 through 14 are used, so 0 and 2 through 6 have no name.
    /// </summary>
    public enum esriFeatureType
    {
        esriFTAnnotation = 11,
        esriFTComplexEdge = 10,
        esriFTComplexJunction = 9,
        esriFTCoverageAnnotation = 12,
        esriFTDimension = 13,
        esriFTRasterCatalogItem = 14,
        esriFTSimple = 1,
        esriFTSimpleEdge = 8,
        esriFTSimpleJunction = 7
    }
}
