// Stand-in for Boo's and UnityScript's runtime (not their code): the one member the scripts call, and a
// type so that their `using UnityScript.Lang;` lines find the namespace.
namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        /// <summary>Boo's "+" where one side is a string: both sides joined as text.</summary>
        public static string op_Addition(object left, object right) => string.Concat(left, right);
    }
}

namespace UnityScript.Lang
{
    public static class UnityBuiltins { }
}
