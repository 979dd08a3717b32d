using System;
using System.IO;

//----------------------------------------------------------------------
namespace Sage.Configuration
//----------------------------------------------------------------------
{
	/// <summary>
	/// Locates the application's configuration folders
	/// </summary>
	public class Paths
	{
		#region Constructors

		/// <summary>
		/// Private, static class
		/// </summary>
		private Paths()
		{
		}

		#endregion
		#region Public

		/// <summary>
		/// Gets the path of a subfolder of the configuration folder, which is the Configuration
		/// folder in the application's base folder.
		/// </summary>
		/// <param name="name">The subfolder name</param>
		/// <returns>The path of the subfolder</returns>
		public static string ConfigSubFolder(string name)
		{
			// The folder is neither created nor checked here; callers report a missing one.
			string configFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration");
			return Path.Combine(configFolder, name);
		}

		#endregion
	}
}
