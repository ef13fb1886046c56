using System;

namespace UnionBudget.RefitInternalGenerated
{
    /// <summary>
    /// Tells the linker to keep the class it marks.
    /// </summary>
    sealed class PreserveAttribute : Attribute
    {
    }
}
