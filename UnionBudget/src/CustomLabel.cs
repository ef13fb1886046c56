/*
 * Declares a Label subtype that adds no members of its own.
 */
using Xamarin.Forms;

namespace UnionBudget
{
    public class CustomLabel : Label
    {
    }
}
