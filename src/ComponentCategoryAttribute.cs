using System;
using System.Collections.Specialized;
using System.Runtime.InteropServices;

namespace Sage.ComponentServices
{
	/// <summary>
	/// Tags a class as belonging to one or more category
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	[ComVisible(false)]
	public sealed class ComponentCategoryAttribute : System.Attribute
	{
		/// <summary>
		/// Names are kept in declaration order and duplicates are allowed; they are never changed
		/// after construction.
		/// </summary>
		private readonly StringCollection _catNames = new StringCollection();

		/// <summary>Creates a new ComponentCategoryAttribute instance</summary>
		public ComponentCategoryAttribute(params string[] categoryNames)
		{
			// Passing no names leaves the collection empty, so Contains then returns false for
			// every name.
			foreach (string name in categoryNames)
			{
				_catNames.Add (name);
			}
		}

		/// <summary>Find out if a category name is included in this attribute</summary>
		/// <param name="categoryName">Name of category</param>
		/// <returns>True if category is found; otherwise false</returns>
		public bool Contains(string categoryName)
		{
			bool itemFound = false; 

			foreach( string whatsThere in _catNames)
			{
				// The match is ordinal and case-sensitive, so names in another case do not match.
				if (whatsThere == categoryName)
				{
					itemFound = true;
					break;
				}
			}
			return itemFound;
		}
	}
}
