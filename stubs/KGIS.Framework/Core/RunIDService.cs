// Stand-in for the host platform (KGIS.Framework.Core.Services), written for this project: the
// licence check. The stand-in has no licences, so it refuses every module.
namespace KGIS.Framework.Core.Services
{
    public static class RunIDService
    {
        public static bool VerifyModel(string productId, string moduleId)
        {
            return false;
        }
    }
}
