/*
 * Two xUnit tests of the combined category lookup. The first adds a uniquely named category and
 * two implementing classes under HKEY_CLASSES_ROOT, writes one registration file into the per-test
 * folder, and checks that the .NET entry precedes the COM entries. The second writes a file under
 * the base folder's Configuration\Categories and calls the one-argument forms. Both undo their
 * changes in finally blocks.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Sage.ComponentServices.Tests
{
	/// <summary>
	/// Tests of the combined lookup of registration files and registered COM classes
	/// </summary>
	public class CategorizedComponentFinderTests : FolderTest
	{
		/// <summary>
		/// Lists the .NET entries first, then the COM classes registered in the category
		/// </summary>
		[Fact]
		public void CombinedLookupListsDotNetThenComClasses()
		{
			// Fresh GUIDs in brace form keep these keys apart from real registrations, and putting
			// the id in the category name keeps that name unique to this run.
			string categoryId = Guid.NewGuid().ToString("B");
			string namedClassId = Guid.NewGuid().ToString("B");
			string plainClassId = Guid.NewGuid().ToString("B");
			string category = "Registry test " + categoryId;
			try
			{
				// CategoryIds checks every value of the key, so the "409" value name itself is
				// never tested.
				Registry.ClassesRoot.CreateSubKey("Component Categories\\" + categoryId).SetValue("409", category);
				Registry.ClassesRoot.CreateSubKey("CLSID\\" + namedClassId + "\\Implemented Categories\\" + categoryId);
				// Only this class has a ProgID key, so only its element carries a ProgId
				// attribute.
				Registry.ClassesRoot.CreateSubKey("CLSID\\" + namedClassId + "\\ProgID").SetValue("", "Reports.Printer");
				Registry.ClassesRoot.CreateSubKey("CLSID\\" + plainClassId + "\\Implemented Categories\\" + categoryId);
				WriteRegistration(Folder, "reports.xml", "Reports", "Reports.Summary", category);

				string xml = CategorizedComponentFinder.ComponentsInCategory(category, Folder);

				// StartsWith pins the order. COM classes follow registry enumeration order, so the
				// two checks below use Contains.
				Assert.StartsWith("<Components><Component ActivationType=\"DOT_NET\" Assembly=\"Reports\" Type=\"Reports.Summary\" /><Component ActivationType=\"COM\"", xml);
				Assert.Contains("<Component ActivationType=\"COM\" ClassId=\"" + namedClassId + "\" ProgId=\"Reports.Printer\" />", xml);
				Assert.Contains("<Component ActivationType=\"COM\" ClassId=\"" + plainClassId + "\" />", xml);
			}
			finally
			{
				// Passing false lets cleanup go on when an earlier step threw before a key was
				// created.
				Registry.ClassesRoot.DeleteSubKeyTree("Component Categories\\" + categoryId, false);
				Registry.ClassesRoot.DeleteSubKeyTree("CLSID\\" + namedClassId, false);
				Registry.ClassesRoot.DeleteSubKeyTree("CLSID\\" + plainClassId, false);
			}
		}

		/// <summary>
		/// Without a folder, both lookups read the Categories configuration folder
		/// </summary>
		[Fact]
		public void LookupWithoutFolderReadsConfigurationCategories()
		{
			// This is the same base path that Paths.ConfigSubFolder builds.
			string configuration = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration");
			try
			{
				WriteRegistration(Path.Combine(configuration, "Categories"), "reports.xml", "Reports", "Reports.Configured", "Configured");

				Assert.Contains("Type=\"Reports.Configured\"", DotNetComponentFinder.ComponentsInCategory("Configured"));
				Assert.Contains("Type=\"Reports.Configured\"", CategorizedComponentFinder.ComponentsInCategory("Configured"));
			}
			finally
			{
				// The whole Configuration folder is removed, not only Categories.
				Directory.Delete(configuration, true);
			}
		}
	}
}
