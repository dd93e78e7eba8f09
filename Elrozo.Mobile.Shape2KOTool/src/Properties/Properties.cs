// frmSymbolConfig imports this namespace, the designer's home for project resources; nothing in
// it is used, so it holds no types.
namespace Elrozo.Mobile.Shape2KOTool.Properties
{
}
