// Stand-in for the host platform (KGIS.Framework.Commands), written for this project: the menu
// command contract, its engine-command base and the command manager that creates commands named
// in the menus.
using System;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Controls;

namespace KGIS.Framework.Commands
{
    public interface IMenuCommand
    {
        void OnClick();
    }

    public interface ICommandManager
    {
        object AddCmd(string commandId, string bundleName, object hook);
    }

    public abstract class BaseMenuCommand : BaseCommand, IMenuCommand
    {
        protected IHookHelper m_hookHelper;

        public override void OnCreate(object hook)
        {
            if (m_hookHelper == null)
                m_hookHelper = new HookHelperClass();
            m_hookHelper.Hook = hook;
        }
    }
}
