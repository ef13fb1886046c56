/*
 * Kinds of snack-bar message, with explicit values so each kind keeps a fixed number.
 */
namespace UnionBudget.Global
{
    public enum CustomSnackBarType
    {
        Success = 0,
        Error = 1,
        Warning = 2,
        Info = 3
    }
}
