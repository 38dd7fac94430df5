// Stand-ins for outside namespaces that the scripts name only in a `using` line (User, Pathfinding.Serialization.JsonFx).
// A namespace from another assembly is only seen through a type in it, so each holds one empty marker type.
namespace User
{
    public static class UserNamespace { }
}

namespace Pathfinding.Serialization.JsonFx
{
    public static class JsonFxNamespace { }
}
