// ReSharper disable once CheckNamespace
namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Allowed once per module and not inherited; the constructor stores its single integer in
    /// Version.
    /// </summary>
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        public readonly int Version;

        public RefSafetyRulesAttribute(int version)
            => this.Version = version;
    }
}

namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// An empty marker attribute with no members or usage restrictions.
    /// </summary>
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
