/*
 * Holds the documents, headers and sub-documents of one full-data reply, using the item types of
 * the separate list calls.
 */
using System.Collections.Generic;
using UnionBudget.Model;

namespace UnionBudget.API.ResponseModel
{
    public class FullDataModel
    {
        public List<MainDocumentModel> documents { get; set; }
        public List<SubHeaderModel> headers { get; set; }
        public List<SubDocumentModel> subdocuments { get; set; }
    }
}
