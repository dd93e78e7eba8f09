// Namespaces that views and commands import: nothing in them is used yet.
namespace Elrozo.Plugin.MapView.Control
{
}

namespace Elrozo.Plugin.MapView.Helper
{
}

namespace Elrozo.Plugin.MapView.Models
{
}
