/*
 * Declares two compiler-support attributes, one recording a module's ref safety rules version and
 * a sealed marker attribute with no members.
 */
#pragma warning disable

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    sealed class RefSafetyRulesAttribute : Attribute
    {
        public readonly int Version;

        public RefSafetyRulesAttribute(int version) => Version = version;
    }
}

namespace Microsoft.CodeAnalysis
{
    sealed class EmbeddedAttribute : System.Attribute { }
}
