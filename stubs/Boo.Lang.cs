// Stand-in for the UnityScript runtime (Boo.Lang): only the '+' on mixed operands that builds the HUD's
// labels, which concatenates the two as text.
namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(object lhs, object rhs)
        {
            return string.Concat(lhs, rhs);
        }
    }
}
