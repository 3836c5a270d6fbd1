// Namespaces that scripts import for shared helpers; the helpers they use live beside their callers.
namespace Assets.Scripts.Shared.Extensions
{
}

namespace Assets.Scripts.Shared.Tool
{
}
