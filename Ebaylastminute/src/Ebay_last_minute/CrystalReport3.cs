/*
 * Wraps the embedded Crystal Reports layout CrystalReport3.rpt in a typed report class and pairs
 * it with a component that report caches can use to create it. The section properties expose
 * ReportDefinition.Sections by fixed index. The cached class reports fixed cache settings and
 * builds a new report on each CreateReport call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;
namespace Ebay_last_minute
{
	public class CrystalReport3 : ReportClass
	{
		public CrystalReport3() : base()
		{}
		public override string ResourceName
		{
			// Names the resource the layout is loaded from; the setter discards values, so the
			// name cannot change here.
			get { return "CrystalReport3.rpt";  }
			set { /* Do nothing, should only be set by derived class */ }
		}
		#region Section Properties
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section Section11
		{
			// Property names do not follow section order: Section11 is index 0, Section6 index 2
			// and Section3 index 3.
			get { return ReportDefinition.Sections[0]; }
		}
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section Section2
		{
			get { return ReportDefinition.Sections[1]; }
		}
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section Section6
		{
			get { return ReportDefinition.Sections[2]; }
		}
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section Section3
		{
			get { return ReportDefinition.Sections[3]; }
		}
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section Section7
		{
			get { return ReportDefinition.Sections[4]; }
		}
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section Section4
		{
			get { return ReportDefinition.Sections[5]; }
		}
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section Section5
		{
			get { return ReportDefinition.Sections[6]; }
		}
		#endregion
	}

	[ToolboxBitmapAttribute(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
	public class CachedCrystalReport3 : System.ComponentModel.Component, ICachedReport
	{	
		public CachedCrystalReport3() : base()
		{}
		#region ICachedReport Members
		public virtual bool IsCacheable
		{
			// The three cache properties return constants and ignore assignment; only a subclass
			// that overrides them can change the caching settings.
			get { return true; }
			set { /* Do nothing, should only be set by derived class */ }
		}
		public virtual bool ShareDBLogonInfo
		{
			get { return false; }
			set { /* Do nothing, should only be set by derived class */ }
		}
		public virtual TimeSpan CacheTimeOut
		{
			// Uses the library's shared default timeout, not one chosen for this report.
			get { return CachedReportConstants.DEFAULT_TIMEOUT; }
			set { /* Do nothing, should only be set by derived class */ }
		}
		public virtual ReportDocument CreateReport()
		{
			// A new report is built on every call, and copying Site hands it this component's
			// container.
			CrystalReport3 rpt = new CrystalReport3();
			rpt.Site = Site;
			return rpt;
		}
		public virtual string GetCustomizedCacheKey(RequestContext request)
		{
			// Returns null without reading the request, so no custom cache key is supplied.
			string key = null;
			return key;
		}
		#endregion
	}
}
