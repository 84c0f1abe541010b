// Stand-in for Odin Inspector (Sirenix.OdinInspector, Sirenix.Utilities, Sirenix.Serialization): the inspector
// attributes that the files use, which only mark; the other namespaces give nothing that the files call.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class EnumToggleButtonsAttribute : Attribute { }
}

namespace Sirenix.Utilities { }
namespace Sirenix.Serialization { }
