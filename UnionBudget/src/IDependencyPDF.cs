/*
 * Platform service contract for opening a PDF from its URL.
 */
namespace UnionBudget
{
    public interface IDependencyPDF
    {
        void OpenPDF(string url);
    }
}
