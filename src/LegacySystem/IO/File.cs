/*
 * Declares an empty class with a parameterless constructor in LegacySystem.IO.
 */
using System.IO;
namespace LegacySystem.IO
{
	public class File
	{
		public File ()
		{
		}
	}

}
