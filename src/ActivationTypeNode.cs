using System.Xml;

//----------------------------------------------------------------------
namespace Sage.Activation
//----------------------------------------------------------------------
{
	/// <summary>
	/// Reads the activation attributes of a &lt;Component&gt; registration node
	/// </summary>
	public class ActivationTypeNode
	{
		#region Constructors

		/// <summary>
		/// Private, static class
		/// </summary>
		private ActivationTypeNode()
		{
		}

		#endregion
		#region Public

		/// <summary>
		/// Gets the value of the node's Assembly attribute
		/// </summary>
		/// <param name="node">The component node</param>
		/// <returns>The attribute value, or null when the node has none</returns>
		public static string GetAssemblyAttributeValue(XmlNode node)
		{
			return GetAttributeValue(node, "Assembly");
		}

		/// <summary>
		/// Gets the value of the node's Type attribute
		/// </summary>
		/// <param name="node">The component node</param>
		/// <returns>The attribute value, or null when the node has none</returns>
		public static string GetTypeAttributeValue(XmlNode node)
		{
			return GetAttributeValue(node, "Type");
		}

		/// <summary>
		/// Gets the value of the node's Codebase attribute
		/// </summary>
		/// <param name="node">The component node</param>
		/// <returns>The attribute value, or null when the node has none</returns>
		public static string GetCodebaseAttributeValue(XmlNode node)
		{
			return GetAttributeValue(node, "Codebase");
		}

		#endregion
		#region Private

		/// <summary>
		/// Gets the value of the named attribute of a node
		/// </summary>
		/// <param name="node">The node to read</param>
		/// <param name="name">The attribute name</param>
		/// <returns>The attribute value, or null when the node has no such attribute</returns>
		static private string GetAttributeValue(XmlNode node, string name)
		{
			// An absent attribute gives null rather than a throw, so the caller never leaves a
			// half-written element behind.
			XmlNode attribute = node.Attributes.GetNamedItem(name);
			if (attribute == null)
			{
				return null;
			}
			return attribute.Value;
		}

		#endregion
	}
}
