// Stand-in for Crystal Reports (CrystalDecisions.*), a report engine that can't be had here: a typed report's sections and a viewer that lists them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace CrystalDecisions.Shared
{
	public class ExportOptions {}
	public class RequestContext {}
}

namespace CrystalDecisions.ReportSource
{
	using CrystalDecisions.CrystalReports.Engine;
	using CrystalDecisions.Shared;

	public interface ICachedReport
	{
		bool IsCacheable { get; set; }
		bool ShareDBLogonInfo { get; set; }
		TimeSpan CacheTimeOut { get; set; }
		ReportDocument CreateReport();
		string GetCustomizedCacheKey(RequestContext request);
	}

	public class CachedReportConstants
	{
		public static readonly TimeSpan DEFAULT_TIMEOUT = TimeSpan.FromHours(6);
	}
}

namespace CrystalDecisions.CrystalReports.Engine
{
	public class Section
	{
		public Section(string name) { Name = name; }
		public string Name { get; }
	}

	public class Sections
	{
		private readonly List<Section> list;
		public Sections(IEnumerable<Section> sections) { list = sections.ToList(); }
		public Section this[int index] { get { return list[index]; } }
		public int Count { get { return list.Count; } }
	}

	public class ReportDefinition
	{
		public ReportDefinition(Sections sections) { Sections = sections; }
		public Sections Sections { get; }
	}

	/// <summary>
	/// Without the .rpt layout the sections are the typed report's Section properties, in the order they are declared.
	/// </summary>
	public class ReportDocument : Component
	{
		private ReportDefinition definition;
		public virtual string ResourceName { get; set; }
		public ReportDefinition ReportDefinition
		{
			get
			{
				if (definition == null)
					definition = new ReportDefinition(new Sections(GetType().GetProperties()
						.Where(p => p.PropertyType == typeof(Section)).OrderBy(p => p.MetadataToken)
						.Select(p => new Section(p.Name))));
				return definition;
			}
		}
	}

	public class ReportClass : ReportDocument {}
}

namespace CrystalDecisions.Windows.Forms
{
	using CrystalDecisions.CrystalReports.Engine;

	/// <summary>Shows the report's name and its sections, one a line.</summary>
	public class CrystalReportViewer : Control
	{
		private readonly ListBox lines = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
		private object source;
		public CrystalReportViewer() { Controls.Add(lines); }
		public object ReportSource
		{
			get { return source; }
			set
			{
				source = value;
				lines.Items.Clear();
				ReportDocument report = value as ReportDocument;
				if (report == null) return;
				lines.Items.Add(report.ResourceName);
				for (int i = 0; i < report.ReportDefinition.Sections.Count; i++)
					lines.Items.Add("    " + report.ReportDefinition.Sections[i].Name);
			}
		}
		/// <summary>The lines shown.</summary>
		public string[] Lines { get { return lines.Items.Cast<object>().Select(o => o.ToString()).ToArray(); } }
	}
}
