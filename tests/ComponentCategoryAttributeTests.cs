using System;
using Xunit;

namespace Sage.ComponentServices.Tests
{
	/// <summary>
	/// Tests of the category tag
	/// </summary>
	public class ComponentCategoryAttributeTests
	{
		/// <summary>
		/// A tagged class belongs to each category it lists, compared case-sensitively
		/// </summary>
		[Fact]
		public void TagContainsEachListedNameInItsOwnCase()
		{
			ComponentCategoryAttribute tag = (ComponentCategoryAttribute) Attribute.GetCustomAttribute(typeof(MarkedReport), typeof(ComponentCategoryAttribute));

			Assert.True(tag.Contains("Reports"));
			Assert.True(tag.Contains("Charts"));
			Assert.False(tag.Contains("reports"));
		}
	}
}
