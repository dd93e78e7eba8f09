namespace Elrozo.Plugin.MapView.Services
{
    /// <summary>
    /// 地图窗口对应的服务接口
    /// </summary>
    public interface IMapsView
    {
        /// <summary>
        /// Map控件
        /// </summary>
        UcMapControl ucMapCtrl { get; }

        /// <summary>
        /// 数据目录管理窗口
        /// </summary>
        UCDataCatalog ucDataCatalog { get; }

        /// <summary>
        /// Passed untyped, as ArcObjects tools expect in OnCreate and HookHelper.Hook.
        /// </summary>
        object Hook { get; }
    }
}
