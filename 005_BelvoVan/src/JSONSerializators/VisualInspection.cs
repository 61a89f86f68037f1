/*
 * One answered visual-inspection question as written to JSON: the question text and its boolean
 * result.
 */
namespace BelvoVan.JSONSerializators
{
    class VisualInspection
    {
        public string Question;
        public bool Result;

        public VisualInspection(string question, bool result)
        {
            Question = question;
            Result = result;
        }
    }
}
