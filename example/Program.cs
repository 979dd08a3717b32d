using System;
using Sage.ComponentServices;

//----------------------------------------------------------------------
namespace Sage.ComponentServices.Example
//----------------------------------------------------------------------
{
	/// <summary>
	/// Prints the XML description that one component lookup returns
	/// </summary>
	public class Program
	{
		#region Constructors

		/// <summary>
		/// Private, static class
		/// </summary>
		private Program()
		{
		}

		#endregion
		#region Public

		/// <summary>
		/// Runs the lookup named by the arguments: category, attribute or type, a name and an
		/// optional folder
		/// </summary>
		/// <param name="args">The command line arguments</param>
		/// <returns>0 when the lookup ran; otherwise 1</returns>
		public static int Main(string[] args)
		{
			if((args.Length < 2) || (args.Length > 3))
			{
				return Usage();
			}
			// Without a folder the one-argument form runs, which picks its own default folder.
			string folder = (args.Length == 3) ? args[2] : null;

			try
			{
				string xml;
				if(args[0] == "category")
				{
					xml = (folder == null) ? CategorizedComponentFinder.ComponentsInCategory(args[1])
						: CategorizedComponentFinder.ComponentsInCategory(args[1], folder);
				}
				else if(args[0] == "attribute")
				{
					xml = (folder == null) ? DotNetComponentFinder.ComponentsWithAttribute(args[1])
						: DotNetComponentFinder.ComponentsWithAttribute(args[1], folder);
				}
				else if(args[0] == "type")
				{
					Type componentType = Type.GetType(args[1]);
					xml = (folder == null) ? DotNetComponentFinder.ComponentsOfType(componentType)
						: DotNetComponentFinder.ComponentsOfType(componentType, folder);
				}
				else
				{
					return Usage();
				}
				Console.WriteLine(xml);
				return 0;
			}
			catch(ArgumentException exp)
			{
				Console.WriteLine(exp.Message);
				return 1;
			}
		}

		#endregion
		#region Private

		/// <summary>
		/// Prints the three usages
		/// </summary>
		/// <returns>1, the exit code of a wrong call</returns>
		static private int Usage()
		{
			Console.WriteLine("Usage: Example category NAME [FOLDER]");
			Console.WriteLine("       Example attribute NAME [FOLDER]");
			Console.WriteLine("       Example type TYPENAME [FOLDER]");
			return 1;
		}

		#endregion
	}
}
