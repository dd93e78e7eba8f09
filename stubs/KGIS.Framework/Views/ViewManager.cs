// Stand-in for the host platform (KGIS.Framework.Views), written for this project: the view
// manager's record of the data folder.
namespace KGIS.Framework.Views
{
    public class ViewManager
    {
        public string FilePath { get; private set; }

        public void SetFilePath(string path)
        {
            FilePath = path;
        }
    }
}
