using System.Xml;
using Sage.Configuration;

//----------------------------------------------------------------------
namespace Sage.ComponentServices
//----------------------------------------------------------------------
{
	//----------------------------------------------------------------------
	public class CategorizedComponentFinder
	//----------------------------------------------------------------------
	{
		#region Constants
		/// <summary>
		/// The maximum size of a category name
		/// </summary>
		public const int MAX_CATEGORY_NAME_SIZE = 100;

		#endregion
		#region Constructors

		/// <summary>
		/// Private, static class
		/// </summary>
		private CategorizedComponentFinder()
		{
		}

		#endregion
		#region Public

		/// <summary>
		/// Gets an XML description of all the components in the specified category 
		/// inside the default components directory.
		/// </summary>
		/// <param name="categoryName">The component category name</param>
		/// <returns>XML description of the components</returns>
		public static string ComponentsInCategory(string categoryName)
		{
			// Category lookups without an explicit location read the registration files in the
			// Categories configuration folder.
			return (ComponentsInCategory(categoryName,Paths.ConfigSubFolder("Categories")));
		}

		/// <summary>
		/// Gets an XML description of all the components in the given category.
		/// </summary>
		/// <param name="categoryName">The component category</param>
		/// <param name="location">Location of assemblies to search</param>
		/// <returns>XML description of the components</returns>
		public static string ComponentsInCategory(string categoryName, string location)
		{
			// This call validates the category name and the folder, so a bad argument throws here
			// before any system-registered categories are read.
			string dotNetComps = DotNetComponentFinder.ComponentsInCategory(categoryName, location);

			XmlDocument dotNetCompsDoc = new XmlDocument();
			dotNetCompsDoc.LoadXml(dotNetComps);

			// The result is loaded as XML below, so it must be a well-formed document; a parse
			// failure propagates to the caller.
			string comComps = ComCategoryLister.ComponentsInCategory(categoryName);

			XmlDocument comCompsDoc = new XmlDocument();
			comCompsDoc.LoadXml(comComps);
			
			XmlNodeList comCompNodes = comCompsDoc.SelectNodes("//Component");

			// The .NET document is the output, so system-registered entries are appended after the
			// .NET entries and the order stays .NET first.
			XmlNode dotNetCompsNode = dotNetCompsDoc.SelectSingleNode("//Components");

			foreach(XmlNode n in comCompNodes)
			{
				// A node must be imported into the target document before it can be appended
				// there; the deep copy keeps its attributes and children.
				XmlNode dotNetImportNode = dotNetCompsDoc.ImportNode(n, true);
				dotNetCompsNode.AppendChild(dotNetImportNode);
			}

			// Duplicates are not removed: a component found by both sources appears twice.
			return dotNetCompsDoc.OuterXml;
		}
		#endregion
	}
}
