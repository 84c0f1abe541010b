// Stand-in for Odin Inspector (Sirenix.OdinInspector, Sirenix.Utilities, Sirenix.Serialization): the inspector
// attributes that the files use, which only mark; the other two are only named (a placeholder type makes each exist).
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class EnumToggleButtonsAttribute : Attribute { }
}

namespace Sirenix.Utilities
{
    internal static class Placeholder { }
}

namespace Sirenix.Serialization
{
    internal static class Placeholder { }
}
