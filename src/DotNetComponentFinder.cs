//----------------------------------------------------------------------
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Runtime.InteropServices;
using Sage.Activation;
using Sage.Configuration;


//----------------------------------------------------------------------
namespace Sage.ComponentServices
//----------------------------------------------------------------------
{
	/// <summary>
	/// Locates .NET components matching specified criteria and return 
	/// an XML description of those components
	/// </summary>
	[ComVisible(false)]
	public class DotNetComponentFinder
	{
		#region Constants
		/// <summary>
		/// The maximum size of a category name
		/// </summary>
		public const int MAX_CATEGORY_NAME_SIZE = 100;

		/// <summary>
		/// The maximum size of an attribute name
		/// </summary>
		public const int MAX_ATTRIBUTE_NAME_SIZE = 100;

		/// <summary>
		/// The maximum size of a location string
		/// </summary>
		public const int MAX_LOCATION_SIZE = 2000;

		#endregion
		#region Constructors

		/// <summary>
		/// Private, static class
		/// </summary>
		private DotNetComponentFinder()
		{
		}

		#endregion
		#region Public 

		/// <summary>
		/// Gets an XML description of all the components in the specified category.
		/// </summary>
		/// <param name="categoryName">The component category name</param>
		/// <returns>XML description of the components</returns>
		public static string ComponentsInCategory(string categoryName)
		{
			return (ComponentsInCategory(categoryName,Paths.ConfigSubFolder("Categories")));
		}

		/// <summary>
		/// Gets an XML description of all the components in the given category.
		/// </summary>
		/// <param name="categoryName">The component category name</param>
		/// <param name="location">Location of assemblies to search</param>
		/// <returns>XML description of the components</returns>
		public static string ComponentsInCategory(string categoryName, string location)
		{
			// Validate our arguments
			ValidateCategoryName(categoryName);
			// Validation runs before the writer is created, so an invalid argument throws without
			// producing partial XML.
			DirectoryInfo dInfo = GetDirectoryInfo(location);
			
			// Xml formatting
			StringWriter sw = new StringWriter();
			XmlTextWriter xtw = new XmlTextWriter(sw);
            
			// Start the xml
			xtw.WriteStartElement("Components");

			foreach(FileInfo info in dInfo.GetFiles())
			{
				// Only registration files with an .xml extension are read, in any case, and other
				// files in the folder are ignored.
				if(info.Extension.ToLower() == ".xml")
				{
					try
					{
						XmlDocument doc = new XmlDocument();
						// With no resolver, external entities and DTDs in a registration file are
						// not fetched while loading.
						doc.XmlResolver = null;
						doc.Load(info.FullName);

						//For Each node we use XPath to find
						foreach(XmlNode n in doc.SelectNodes(string.Format("//Components/Component/Category[@Name={0}]", XPathLiteral(categoryName))))
						{
							//The parent will be the <Component ... /> node.
							XmlNode parent=n.ParentNode;
							//Format to output:
							// <Components>
							//   <Component 	ActivationType="DOT_NET" 
							//					Assembly="Sage.Platform.WebPresentation, Version=1.0, Culture=neutral, PublicKeyToken=dde29b5972bcf3bf"
							//					Type="Sage.Platform.WebPresentation.WebPresentationComponent">
							//				</Component>
							//</Components>

							if(parent != null)
							{
								xtw.WriteStartElement("Component");
								xtw.WriteAttributeString("ActivationType", "DOT_NET");
								xtw.WriteAttributeString("Assembly", ActivationTypeNode.GetAssemblyAttributeValue(parent));
								xtw.WriteAttributeString("Type", ActivationTypeNode.GetTypeAttributeValue(parent));
								
								// Codebase is optional and is written only when the registration
								// entry has it.
								if(parent.Attributes.GetNamedItem("Codebase") != null)
								{
									xtw.WriteAttributeString("Codebase", ActivationTypeNode.GetCodebaseAttributeValue(parent));
								}

								xtw.WriteEndElement();
							}
						}
					}
					catch(Exception)
					{
						// Skip the file when it cannot be read as XML
					}
				}
			}

			// Close the xml
			xtw.WriteEndElement();

			// An empty folder, or no match, still returns a well-formed empty Components element.
			return sw.ToString();
		}

		/// <summary>
		/// Gets an XML description of all attributed components in the 
		/// current application domain's base directory.
		/// </summary>
		/// <param name="attributeName">The attribute name</param>
		/// <returns>XML description of the components</returns>
		public static string ComponentsWithAttribute(string attributeName)
		{
			return (ComponentsWithAttribute(attributeName,AppDomain.CurrentDomain.BaseDirectory));
		}

		/// <summary>
		/// Gets an XML description of all attributed components in given directory.
		/// </summary>
		/// <param name="attributeName">The attribute name</param>
		/// <param name="location">Location of assemblies to search</param>
		/// <returns>XML description of the components</returns>
		public static string ComponentsWithAttribute(string attributeName, string location)
		{
			// Validate our arguments
			attributeName = ValidAttributeArgument(attributeName);
			DirectoryInfo dInfo = GetDirectoryInfo(location);
			
			// Xml formatting
			StringWriter sw = new StringWriter();
			XmlTextWriter xtw = new XmlTextWriter(sw);
            
			// Start the xml
			xtw.WriteStartElement("Components");

			// Try each assembly in the directory for components of this attribute type
			foreach(FileInfo info in dInfo.GetFiles())
			{
				// Only files with a .dll extension are loaded, in any case; executables are not
				// scanned.
				if(info.Extension.ToLower() == ".dll")
				{
					try
					{
						// Got the assembly - look for this attribute type
						Assembly a = Assembly.LoadFrom(info.FullName);
						// Only public types are considered, so a marked internal class is never
						// returned.
						foreach(Type t in a.GetExportedTypes())
						{
							// Inherited attributes are not counted; the marker must be declared on
							// the type itself.
							object[] attributes = t.GetCustomAttributes(false);
							
							foreach(System.Attribute attrib in attributes)
							{
								// The comparison uses the short type name, so attributes with the
								// same name from different namespaces all match, and the match is
								// case-sensitive.
								if(attrib.GetType().Name == attributeName)
								{
									// A type carrying the marker more than once is listed once per
									// occurrence.
									xtw.WriteStartElement("Component");
									xtw.WriteAttributeString("ActivationType","DOT_NET");
									// Only the simple assembly name is written, unlike
									// registration entries, which carry the full assembly name.
									xtw.WriteAttributeString("Assembly",a.GetName().Name);
									xtw.WriteAttributeString("Type",t.FullName);
									xtw.WriteEndElement();
								}
							}
						}
					}
					catch(Exception)
					{
						// Skip the file when the dll cannot be loaded
					}	
				}
			}

			// Close the xml
			xtw.WriteEndElement();

			return sw.ToString();
		}

		/// <summary>
		/// Gets an XML description of all the components of a certain 
		/// type (i.e subclass this type or implements this interface). 
		/// </summary>
		/// <param name="componentType">A subclass or interface</param>
		/// <returns>XML description of the components</returns>
		static public string ComponentsOfType(Type componentType)
		{
			return (ComponentsOfType(componentType,AppDomain.CurrentDomain.BaseDirectory));
		}
		
		/// <summary>
		/// Gets an XML description of all the components of a certain 
		/// type (i.e subclass this type or implements this interface). 
		/// </summary>
		/// <param name="componentType">A subclass or interface</param>
		/// <param name="location">Location of assemblies to search</param>
		/// <returns>XML description of the components</returns>
		static public string ComponentsOfType(Type componentType, string location)
		{
			// Validate our arguments
			ValidateComponentIsClassOrInterface(componentType);
			DirectoryInfo dInfo = GetDirectoryInfo(location);
			
			// Xml formatting
			StringWriter sw = new StringWriter();
			XmlTextWriter xtw = new XmlTextWriter(sw);
            
			// Start the xml
			xtw.WriteStartElement("Components");

			// Try each assembly in the directory for components of this type
			foreach(FileInfo info in dInfo.GetFiles())
			{
				if(info.Extension.ToLower() == ".dll")
				{
					try
					{
						// Loop through the classes
						Assembly a = Assembly.LoadFrom(info.FullName);
						foreach (Type t in a.GetExportedTypes())
						{
							// Is this class derived from what we're looking for?
							if (TypeIsDerivedFrom(componentType, t) || TypeImplementsInterface(componentType, t))
							{
								xtw.WriteStartElement("Component");
								xtw.WriteAttributeString("ActivationType","DOT_NET");
								xtw.WriteAttributeString("Assembly",a.GetName().Name);
								xtw.WriteAttributeString("Type",t.FullName);
								xtw.WriteEndElement();
							}
						}							
					}
					catch(Exception)
					{
						// Skip the file when the dll cannot be loaded
					}
				}
			}

			// Close the xml
			xtw.WriteEndElement();

			return sw.ToString();
		}
		
		#endregion
		#region Private

		/// <summary>
		/// Builds an XPath string literal for the given value, quoting it safely
		/// </summary>
		/// <param name="value">The value to quote</param>
		/// <returns>An XPath expression evaluating to the value</returns>
		static private string XPathLiteral(string value)
		{
			// XPath 1.0 literals have no escape character, so a value with no double quote is
			// wrapped in double quotes.
			if (value.IndexOf('"') < 0)
			{
				return "\"" + value + "\"";
			}
			// A value with double quotes but no single quote is wrapped in single quotes instead.
			if (value.IndexOf('\'') < 0)
			{
				return "'" + value + "'";
			}
			// A value with both quote kinds is split at each double quote and rebuilt with concat;
			// for example a"b'c becomes concat("a", '"', "b'c").
			return "concat(\"" + value.Replace("\"", "\", '\"', \"") + "\")";
		}

		/// <summary>
		/// Test whether type is derived from baseClass
		/// </summary>
		/// <param name="baseClass">Base class to check against</param>
		/// <param name="type">Type to test</param>
		/// <returns>True if type is derived from baseClass; otherwise false</returns>
		static private bool TypeIsDerivedFrom(Type baseClass, Type type)
		{
			bool isDerived = false;

			// Only base classes are checked; for an interface type this loop finds nothing, and
			// interfaces are handled by the separate interface check.
			for (Type parentType = type.BaseType; parentType != null; parentType = parentType.BaseType)
			{
				// Types are compared by full name rather than identity, so a type with the same
				// name loaded from another copy of the assembly still matches.
				if (parentType.FullName == baseClass.FullName)
				{
					isDerived = true;
					break;
				}
			}

			return isDerived;
		}

		/// <summary>
		/// Test whether Type implements InterfaceType
		/// </summary>
		/// <param name="interfaceType">Interface is the interface to check to interface list</param>
		/// <param name="type">Type is the type to check if it implements the InterfaceType</param>
		/// <returns>True if Type implements InterfaceType; otherwise false</returns>
		static private bool TypeImplementsInterface(Type interfaceType, Type type)
		{
			bool match = false;
   
			foreach(Type t in type.GetInterfaces())
			{
				// This is compared by full name as well, and it covers interfaces inherited
				// through base classes and other interfaces.
				if (t.FullName == interfaceType.FullName)
				{
					match = true;
					break;
				}
			}
   
			return match;
		}

		/// <summary>
		/// Ensure argument is of class or interface Type
		/// </summary>
		/// <param name="componentType">The Type to validate</param>
		static private void ValidateComponentIsClassOrInterface(Type componentType)
		{
			if (componentType == null)
			{
				throw new ArgumentNullException("componentType", "Null componentType");
			}
			// Value types, such as structs and enums, are rejected.
			if ((componentType.IsClass == false) && (componentType.IsInterface == false)) 
			{
				throw new ArgumentException("Invalid Type. Only class or interface types can be searched for", "componentType");
			}
		}

		/// <summary>
		/// Check that the category name argument is not empty and of a valid length
		/// </summary>
		/// <param name="categoryName">The category name to validate</param>
		static private void ValidateCategoryName(string categoryName)
		{
			if ( (categoryName == null) || (categoryName.Length == 0) )
			{
				// An empty name is reported the same way as a null one.
				throw new ArgumentNullException("categoryName", "Empty or null category name");
			}
			// A name of exactly MAX_CATEGORY_NAME_SIZE characters is accepted; one more character
			// throws.
			if (categoryName.Length > MAX_CATEGORY_NAME_SIZE)
			{
				throw new ArgumentOutOfRangeException("categoryName", categoryName.Length.ToString(), 
					String.Format( "A maximum of {0} characters is allowed for a category name", MAX_CATEGORY_NAME_SIZE));
			}
		}

		/// <summary>
		/// Check that the attribute name argument is not empty and of a valid length
		/// </summary>
		/// <param name="attributeName">The attribute name to validate</param>
		/// <returns>The fully qualified attribute name</returns>
		static private string ValidAttributeArgument(string attributeName)
		{
			if ( (attributeName == null) || (attributeName.Length == 0) )
			{
				throw new ArgumentNullException("attributeName", "Empty or null attribute name");
			}
			if (attributeName.Length > MAX_ATTRIBUTE_NAME_SIZE)
			{
				throw new ArgumentOutOfRangeException("attributeName", attributeName.Length.ToString(), 
					String.Format( "A maximum of {0} characters is allowed for an attribute name", MAX_ATTRIBUTE_NAME_SIZE));
			}
			// The suffix is added after the length check, so a 100-character name can grow to 109
			// characters; for example Component becomes ComponentAttribute.
			if (!attributeName.EndsWith("Attribute"))
			{	
				attributeName += "Attribute";
			}
			return attributeName;
		}

		/// <summary>
		/// Checks the specified location for validity
		/// </summary>
		/// <param name="location">The directory to check</param>
		/// <returns>Directory object of the given location</returns>
		static private DirectoryInfo GetDirectoryInfo(string location)
		{
			if ( (location == null) || (location.Length == 0) )
			{
				throw new ArgumentNullException("location", "Empty or null location");
			}
			if (location.Length > MAX_LOCATION_SIZE)
			{
				throw new ArgumentOutOfRangeException("location", location.Length.ToString(), 
					String.Format( "A maximum of {0} characters is allowed for a location", MAX_LOCATION_SIZE));
			}

			// Check that the directory exists
			DirectoryInfo dInfo = new DirectoryInfo(location);
			// A path that names a file rather than a directory also fails this check.
			if (!dInfo.Exists)
			{
				throw new ArgumentException("Invalid path", "location");
			}

			return dInfo;
		}
		#endregion	
	}
}
