/*
 * Declares a sealed marker attribute, PreserveAttribute, that can be placed on nearly every kind
 * of target. It carries two public bool fields, has no behaviour of its own, and is excluded from
 * code coverage.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;

namespace TELVAREN.NUI.ScratchPad.RefitInternalGenerated {
    [AttributeUsage (AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    [ExcludeFromCodeCoverage]
    sealed class PreserveAttribute : System.Attribute {
        // Fields
        public bool AllMembers;
        public bool Conditional;
    }
}
