using System.IO;
using System.Xml;
using System.Collections.Specialized;
using Microsoft.Win32;

//----------------------------------------------------------------------
namespace Sage.ComponentServices
//----------------------------------------------------------------------
{
	/// <summary>
	/// Lists the COM classes that the system registry records in a component category and
	/// returns an XML description of them
	/// </summary>
	public class ComCategoryLister
	{
		#region Constructors

		/// <summary>
		/// Private, static class
		/// </summary>
		private ComCategoryLister()
		{
		}

		#endregion
		#region Public

		/// <summary>
		/// Gets an XML description of all the COM classes in the given category.
		/// </summary>
		/// <param name="categoryName">The component category name</param>
		/// <returns>XML description of the components</returns>
		public static string ComponentsInCategory(string categoryName)
		{
			StringCollection categoryIds = CategoryIds(categoryName);

			// Xml formatting
			StringWriter sw = new StringWriter();
			XmlTextWriter xtw = new XmlTextWriter(sw);

			// Start the xml
			xtw.WriteStartElement("Components");

			RegistryKey classes = Registry.ClassesRoot.OpenSubKey("CLSID");
			if((categoryIds.Count > 0) && (classes != null))
			{
				foreach(string classId in classes.GetSubKeyNames())
				{
					RegistryKey classKey = classes.OpenSubKey(classId);
					if(ImplementsAny(classKey, categoryIds))
					{
						xtw.WriteStartElement("Component");
						xtw.WriteAttributeString("ActivationType", "COM");
						xtw.WriteAttributeString("ClassId", classId);

						// ProgId is optional and is written only when the class has a ProgID key.
						RegistryKey progIdKey = classKey.OpenSubKey("ProgID");
						if(progIdKey != null)
						{
							xtw.WriteAttributeString("ProgId", (string) progIdKey.GetValue(""));
							progIdKey.Close();
						}

						xtw.WriteEndElement();
					}
					classKey.Close();
				}
			}
			if(classes != null)
			{
				classes.Close();
			}

			// Close the xml
			xtw.WriteEndElement();

			// No match still returns a well-formed empty Components element.
			return sw.ToString();
		}

		#endregion
		#region Private

		/// <summary>
		/// Finds the ids of the registered categories that have the given name in any locale
		/// </summary>
		/// <param name="categoryName">The component category name</param>
		/// <returns>The category ids, such as {CATID}</returns>
		static private StringCollection CategoryIds(string categoryName)
		{
			StringCollection categoryIds = new StringCollection();

			RegistryKey categories = Registry.ClassesRoot.OpenSubKey("Component Categories");
			if(categories == null)
			{
				return categoryIds;
			}

			foreach(string categoryId in categories.GetSubKeyNames())
			{
				RegistryKey categoryKey = categories.OpenSubKey(categoryId);
				// Each value holds the category's name in one locale; the match is ordinal, as
				// in ComponentCategoryAttribute.
				foreach(string locale in categoryKey.GetValueNames())
				{
					if((categoryKey.GetValue(locale) as string) == categoryName)
					{
						categoryIds.Add(categoryId);
						break;
					}
				}
				categoryKey.Close();
			}
			categories.Close();

			return categoryIds;
		}

		/// <summary>
		/// Test whether a class key lists one of the categories as implemented
		/// </summary>
		/// <param name="classKey">The {CLSID} key of the class</param>
		/// <param name="categoryIds">The category ids to look for</param>
		/// <returns>True if the class implements one of the categories; otherwise false</returns>
		static private bool ImplementsAny(RegistryKey classKey, StringCollection categoryIds)
		{
			bool match = false;

			foreach(string categoryId in categoryIds)
			{
				RegistryKey implemented = classKey.OpenSubKey("Implemented Categories\\" + categoryId);
				if(implemented != null)
				{
					implemented.Close();
					match = true;
					break;
				}
			}

			return match;
		}

		#endregion
	}
}
