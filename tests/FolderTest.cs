using System;
using System.IO;

namespace Sage.ComponentServices.Tests
{
	/// <summary>
	/// Gives each test a fresh temporary folder and deletes it afterwards
	/// </summary>
	public abstract class FolderTest : IDisposable
	{
		/// <summary>
		/// The test's own folder
		/// </summary>
		protected readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

		/// <summary>Creates the folder</summary>
		protected FolderTest()
		{
			Directory.CreateDirectory(Folder);
		}

		/// <summary>Deletes the folder and all it holds</summary>
		public void Dispose()
		{
			Directory.Delete(Folder, true);
		}

		/// <summary>
		/// Writes a registration file listing one component in one category
		/// </summary>
		protected static void WriteRegistration(string folder, string fileName, string assembly, string type, string category)
		{
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, fileName), string.Format(
				"<Components><Component Assembly=\"{0}\" Type=\"{1}\"><Category Name=\"{2}\" /></Component></Components>",
				assembly, type, category));
		}
	}
}
