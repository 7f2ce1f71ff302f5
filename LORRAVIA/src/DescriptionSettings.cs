/*
 * Holds a project's descriptive text as editable strings: title, analysis, author, company,
 * creation date and five free comments. It converts this text to and from XML keys. New settings
 * start with empty strings and a creation stamp. Copies come from other settings through copyFrom,
 * and toXML fills null fields with empty strings before writing.
 */
using Serilog;
using System;
using System.Linq;

namespace LORRAVIA
{
    // Class representing project descriptions to be viewed in the description window. Gathered from projects in the descriptions requester object from the options presentter.
    [Serializable]
    public class DescriptionSettings : IXMLConvertible
    {
        /// <summary>
        /// Every property uses an empty Category, so a property grid shows them all in one unnamed
        /// group, labelled by DisplayName.
        /// </summary>
        [System.ComponentModel.Category("")]
        [System.ComponentModel.DisplayName("Project Title")]
        public string project_title { get; set; }

        [System.ComponentModel.Category("")]
        [System.ComponentModel.DisplayName("Analysis")]
        public string analysis { get; set; }

        [System.ComponentModel.Category("")]
        [System.ComponentModel.DisplayName("Author")]
        public string author { get; set; }

        [System.ComponentModel.Category("")]
        [System.ComponentModel.DisplayName("Company")]
        public string company { get; set; }

        [System.ComponentModel.Category("")]
        [System.ComponentModel.DisplayName("Date Created")]
        public string date_created { get; set; }

        [System.ComponentModel.Category("")]
        [System.ComponentModel.DisplayName("Comment 1")]
        public string comment1 { get; set; }

        [System.ComponentModel.Category("")]
        [System.ComponentModel.DisplayName("Comment 2")]
        public string comment2 { get; set; }

        [System.ComponentModel.Category("")]
        [System.ComponentModel.DisplayName("Comment 3")]
        public string comment3 { get; set; }

        [System.ComponentModel.Category("")]
        [System.ComponentModel.DisplayName("Comment 4")]
        public string comment4 { get; set; }

        [System.ComponentModel.Category("")]
        [System.ComponentModel.DisplayName("Comment 5")]
        public string comment5 { get; set; }

        /// <summary>
        /// True when at least one comment has text. The comments are checked in order from 1 to 5,
        /// and the check stops at the first non-empty one.
        /// </summary>
        public bool anyComments()
        {
            return (comment1.Length > 0 || comment2.Length > 0 || comment3.Length > 0 || comment4.Length > 0 || comment5.Length > 0);
        }

        public string[] GetComments()
        {
            // Returns a new array on each call, always ordered comment1 to comment5. Assigning
            // into the array does not change the properties.
            return new string[] { comment1, comment2, comment3, comment4, comment5 };
        }

        public DescriptionSettings(string project_def_name)
        {
            project_title = project_def_name;
            // A null or empty name gets the placeholder "project title". A name made only of
            // spaces is kept as it is.
            if (project_title == null || project_title == "")
            {
                project_title = "project title";
            }
            analysis = "";
            author = "";
            company = "";
            // Stamps the current local time through DateTime.ToString, so the text format follows
            // the current culture.
            date_created = "Created on " + System.DateTime.Now.ToString();
            comment1 = "";
            comment2 = "";
            comment3 = "";
            comment4 = "";
            comment5 = "";
        }

        /// <summary>
        /// Reads proj.DescriptionSetting, so the project's settings must already exist. The Project
        /// constructor creates them.
        /// </summary>
        public DescriptionSettings(Project proj)
        {
            project_title = proj.Title;
            date_created = "Created on " + System.DateTime.Now.ToString();
            copyFrom(proj.DescriptionSetting);
        }

        public DescriptionSettings(DescriptionSettings other)
        {
            copyFrom(other);
        }

        /// <summary>
        /// Virtual and called from two constructors, so an override in a derived class runs before
        /// that class's own constructor body. Strings are immutable, so the copy and the source can
        /// share them.
        /// </summary>
        public virtual void copyFrom(DescriptionSettings other)
        {
            project_title = other.project_title;
            analysis = other.analysis;
            author = other.author;
            company = other.company;
            date_created = other.date_created;
            comment1 = other.comment1;
            comment2 = other.comment2;
            comment3 = other.comment3;
            comment4 = other.comment4;
            comment5 = other.comment5;
        }
        /// <summary>
        /// Reads the same ten keys that toXML writes, so writing and then reading back restores
        /// every field.
        /// </summary>
        public void fromXML(XObjectElement xSettings, XDocumentWithMetadata xDoc)
        {
            project_title = xSettings.Item("project_title", this.project_title);
            author = xSettings.Item("author", this.author);
            company = xSettings.Item("company", this.company);
            analysis = xSettings.Item("analysis", this.analysis);
            date_created = xSettings.Item("date_created", this.date_created);
            comment1 = xSettings.Item("comment1", this.comment1);
            comment2 = xSettings.Item("comment2", this.comment2);
            comment3 = xSettings.Item("comment3", this.comment3);
            comment4 = xSettings.Item("comment4", this.comment4);
            comment5 = xSettings.Item("comment5", this.comment5);
        }
        public XObjectElement toXML(XObjectElement xSettings, XDocumentWithMetadata xDoc)
        {
            // Nulls are replaced on this object itself, not only in the output. Calling toXML
            // therefore also leaves the instance without null fields.
            if (this.project_title == null)
            {
                project_title = "";
            }
            if (this.author == null)
            {
                author = "";
            }
            if (this.company == null)
            {
                company = "";
            }
            if (this.analysis == null)
            {
                analysis = "";
            }
            if (this.date_created == null)
            {
                date_created = "";
            }
            if (this.comment1 == null)
            {
                comment1 = "";
            }
            if (this.comment2 == null)
            {
                comment2 = "";
            }
            if (this.comment3 == null)
            {
                comment3 = "";
            }
            if (this.comment4 == null)
            {
                comment4 = "";
            }
            if (this.comment5 == null)
            {
                comment5 = "";
            }
            xSettings.Item("project_title", project_title);
            xSettings.Item("author", author);
            xSettings.Item("company", company);
            xSettings.Item("analysis", analysis);
            xSettings.Item("date_created", date_created);
            xSettings.Item("comment1", comment1);
            xSettings.Item("comment2", comment2);
            xSettings.Item("comment3", comment3);
            xSettings.Item("comment4", comment4);
            xSettings.Item("comment5", comment5);
            return xSettings;
        }
    }
}
