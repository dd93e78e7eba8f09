// Stand-in for ArcGIS Engine (ESRI.ArcGIS.esriSystem), written for this project: the interfaces
// and enums its code names.
namespace ESRI.ArcGIS.esriSystem
{
    public enum esriUnits
    {
        esriUnknownUnits = 0,
        esriInches = 1,
        esriPoints = 2,
        esriFeet = 3,
        esriYards = 4,
        esriMiles = 5,
        esriNauticalMiles = 6,
        esriMillimeters = 7,
        esriCentimeters = 8,
        esriMeters = 9,
        esriKilometers = 10,
        esriDecimalDegrees = 11,
        esriDecimeters = 12
    }

    public interface IClone
    {
        IClone Clone();
    }

    public interface IArray
    {
        int Count { get; }
        object get_Element(int index);
        void Add(object unk);
    }

    public interface ISet
    {
        object Next();
        void Reset();
    }

    public interface IName
    {
        object Open();
    }

    /// <summary>
    /// Empty here, while the engine's ITrackCancel declares members such as Cancel, Continue and
    /// Progressor.
    /// </summary>
    public interface ITrackCancel
    {
    }

    public interface IUID
    {
        object Value { get; set; }
    }

    public interface IExtension
    {
    }

    public interface IExtensionManager
    {
        IExtension FindExtension(object nameOrID);
    }

    public interface IUnitConverter
    {
        double ConvertUnits(double dValue, esriUnits inUnits, esriUnits outUnits);
    }
}
