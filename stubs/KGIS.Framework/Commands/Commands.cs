// Stand-in for the host platform (KGIS.Framework.Commands), written for this project: the menu
// command contract, its engine-command base and the command manager that creates commands named
// in the menus. The platform's own bundle (BundleRuntime.Instance.StartBundle("KGIS.Framework"))
// registers the command manager as a service.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.SystemUI;
using KGIS.Framework.Utils;
using UIShell.OSGi;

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

    public class CommandManager : ICommandManager
    {
        // Every command made so far, for the host's part (the sketch commands' IsDrawing).
        public List<object> Commands { get; } = new List<object>();

        // commandId: the full name of the command class; bundleName: the name of the assembly that
        // holds it (loaded when it is not yet). Menu commands (IMenuCommand) get OnCreate(hook)
        // here; the map view creates the other engine commands itself. A command that cannot be
        // made is logged and gives null.
        public object AddCmd(string commandId, string bundleName, object hook)
        {
            try
            {
                Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == bundleName)
                    ?? Assembly.Load(bundleName);
                object command = Activator.CreateInstance(assembly.GetType(commandId, true));
                if (command is IMenuCommand)
                    (command as ICommand)?.OnCreate(hook);
                Commands.Add(command);
                return command;
            }
            catch (Exception ex)
            {
                LogAPI.Debug(string.Format("创建命令 {0}（{1}）失败：", commandId, bundleName));
                LogAPI.Debug(ex);
                return null;
            }
        }
    }

    public class FrameworkActivator : IBundleActivator
    {
        public void Start(IBundleContext context)
        {
            context.AddService<ICommandManager>(new CommandManager());
        }

        public void Stop(IBundleContext context)
        {
        }
    }
}
