/*
 * Collects issue messages grouped under header strings and formats them as a single report text.
 */
using System.Collections.Generic;
using System.Linq;

namespace LORRAVIA
{
    /// <summary>
    /// Specifies a structure in the form of an instantiable member class, rather than static variables
    /// </summary>
    public class ImportExportIssuesSet
    {
        readonly private Dictionary<string, List<string>> _headerToIssuesList = new Dictionary<string, List<string>>();

        /// <summary>
        /// Sums the issues in every header list and skips null lists; headers with three and one
        /// issues give 4.
        /// </summary>
        public int Count
        {
            get 
            {
                int count = 0;
                foreach (var key in _headerToIssuesList)
                    if (key.Value != null)
                        count += key.Value.Count;

                return count;
            }
        }

        /// <summary>
        /// Appends to the header's existing list, and a header not yet present gets a new one-item
        /// list. A null header throws from the dictionary lookup.
        /// </summary>
        public void AddIssue(string header, string issue)
        {
            if (_headerToIssuesList.TryGetValue(header, out List<string> foundList))
            {
                if (foundList != null)
                {
                    foundList.Add(issue);
                    return;
                }
            }

            _headerToIssuesList.Add(header, new List<string> { issue });
        }

        /// <summary>
        /// Headers with no issues are left out, but the opening line is returned even when the set
        /// is empty. Headers follow the dictionary's enumeration order.
        /// </summary>
        public string GetIssuesAsString()
        {
            string returnStr = "Please take note of the following issues:\n";
            foreach (var key in _headerToIssuesList)
            {
                if (key.Value != null && key.Value.Any())
                {
                    returnStr += key.Key + ":\n";
                    foreach (var issue in key.Value)
                    {
                        returnStr += "- " + issue + "\n";
                    }
                }
            }

            return returnStr;
        }
    }
}
