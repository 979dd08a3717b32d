using System;
using System.IO;
using System.Xml;
using Xunit;

namespace Sage.ComponentServices.Tests
{
	/// <summary>
	/// Tests of the category lookup, the attribute scan and the type scan
	/// </summary>
	public class DotNetComponentFinderTests : FolderTest
	{
		#region Category lookup

		/// <summary>
		/// Lists the components of the category from every .xml registration file, and nothing else
		/// </summary>
		[Fact]
		public void CategoryLookupListsTheCategoryFromRegistrationFiles()
		{
			File.WriteAllText(Path.Combine(Folder, "a.xml"),
				"<Components><Component Assembly=\"Reports, Version=1.0.0.0\" Type=\"Reports.Summary\"><Category Name=\"Reports\" /></Component>" +
				"<Component Assembly=\"Mail\" Type=\"Mail.Sender\"><Category Name=\"Mail\" /></Component></Components>");
			File.WriteAllText(Path.Combine(Folder, "b.XML"),
				"<Components><Component Assembly=\"Charts\" Type=\"Charts.Pie\" Codebase=\"file:///opt/charts.dll\"><Category Name=\"Reports\" /></Component></Components>");
			File.WriteAllText(Path.Combine(Folder, "broken.xml"), "<Components><Component");
			WriteRegistration(Folder, "c.txt", "Text", "Text.Ignored", "Reports");

			string xml = DotNetComponentFinder.ComponentsInCategory("Reports", Folder);

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			Assert.Equal(2, doc.SelectNodes("/Components/Component").Count);
			Assert.Contains("<Component ActivationType=\"DOT_NET\" Assembly=\"Reports, Version=1.0.0.0\" Type=\"Reports.Summary\" />", xml);
			Assert.Contains("<Component ActivationType=\"DOT_NET\" Assembly=\"Charts\" Type=\"Charts.Pie\" Codebase=\"file:///opt/charts.dll\" />", xml);
		}

		/// <summary>
		/// Category names holding quotes are matched literally
		/// </summary>
		[Fact]
		public void CategoryLookupMatchesNamesWithQuotes()
		{
			WriteRegistration(Folder, "double.xml", "Double", "Double.Quoted", "a&quot;b");
			WriteRegistration(Folder, "both.xml", "Both", "Both.Quoted", "a&quot;b'c");

			Assert.Contains("Type=\"Double.Quoted\"", DotNetComponentFinder.ComponentsInCategory("a\"b", Folder));
			Assert.Contains("Type=\"Both.Quoted\"", DotNetComponentFinder.ComponentsInCategory("a\"b'c", Folder));
		}

		/// <summary>
		/// An empty or too long category name, or a missing folder, is rejected
		/// </summary>
		[Fact]
		public void CategoryLookupRejectsBadArguments()
		{
			Assert.Throws<ArgumentNullException>(delegate { DotNetComponentFinder.ComponentsInCategory("", Folder); });
			Assert.Throws<ArgumentOutOfRangeException>(delegate { DotNetComponentFinder.ComponentsInCategory(new string('x', 101), Folder); });
			Assert.Throws<ArgumentException>(delegate { DotNetComponentFinder.ComponentsInCategory("Reports", Path.Combine(Folder, "missing")); });
		}

		#endregion
		#region Attribute scan

		/// <summary>
		/// Lists the public classes marked with the attribute, by its short and its full name
		/// </summary>
		[Fact]
		public void AttributeScanListsPublicMarkedClasses()
		{
			string xml = DotNetComponentFinder.ComponentsWithAttribute("ComponentCategory", AppDomain.CurrentDomain.BaseDirectory);

			Assert.Contains("<Component ActivationType=\"DOT_NET\" Assembly=\"ComponentServices.Tests\" Type=\"Sage.ComponentServices.Tests.MarkedReport\" />", xml);
			Assert.DoesNotContain("HiddenReport", xml);
			Assert.Equal(xml, DotNetComponentFinder.ComponentsWithAttribute("ComponentCategoryAttribute", AppDomain.CurrentDomain.BaseDirectory));
			Assert.Throws<ArgumentNullException>(delegate { DotNetComponentFinder.ComponentsWithAttribute("", Folder); });
		}

		#endregion
		#region Type scan

		/// <summary>
		/// Lists the classes deriving from a base class or implementing an interface, but not the type itself
		/// </summary>
		[Fact]
		public void TypeScanListsDerivedAndImplementingClasses()
		{
			string derived = DotNetComponentFinder.ComponentsOfType(typeof(ReportPartBase), AppDomain.CurrentDomain.BaseDirectory);
			string implementing = DotNetComponentFinder.ComponentsOfType(typeof(IReportPart), AppDomain.CurrentDomain.BaseDirectory);

			Assert.Contains("<Component ActivationType=\"DOT_NET\" Assembly=\"ComponentServices.Tests\" Type=\"Sage.ComponentServices.Tests.ChartPart\" />", derived);
			Assert.DoesNotContain("Type=\"Sage.ComponentServices.Tests.ReportPartBase\"", derived);
			Assert.Contains("Type=\"Sage.ComponentServices.Tests.ChartPart\"", implementing);
			Assert.DoesNotContain("Type=\"Sage.ComponentServices.Tests.IReportPart\"", implementing);
		}

		/// <summary>
		/// A null type or a struct type is rejected
		/// </summary>
		[Fact]
		public void TypeScanRejectsNullAndStructTypes()
		{
			Assert.Throws<ArgumentNullException>(delegate { DotNetComponentFinder.ComponentsOfType(null, Folder); });
			Assert.Throws<ArgumentException>(delegate { DotNetComponentFinder.ComponentsOfType(typeof(Guid), Folder); });
		}

		#endregion
	}

	/// <summary>A public class marked with two categories</summary>
	[ComponentCategory("Reports", "Charts")]
	public class MarkedReport
	{
	}

	/// <summary>A marked class that is not public</summary>
	[ComponentCategory("Reports")]
	internal class HiddenReport
	{
	}

	/// <summary>An interface to search for</summary>
	public interface IReportPart
	{
	}

	/// <summary>A base class that implements the interface</summary>
	public abstract class ReportPartBase : IReportPart
	{
	}

	/// <summary>A class that derives from the base class, and so implements the interface</summary>
	public class ChartPart : ReportPartBase
	{
	}
}
