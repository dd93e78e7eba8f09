namespace Elrozo.Plugin.MapView.Interface
{
    /// <summary>
    /// Marks a command that shows as a check item on the toolbar (its Checked state is shown).
    /// </summary>
    public interface ICheckBarItem
    {
    }
}
