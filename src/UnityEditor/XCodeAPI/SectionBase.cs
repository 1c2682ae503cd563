/*
 * Read and write pair for one section of a project file.
 */
using System.IO;

namespace UnityEditor.XCodeAPI
{
	internal abstract class SectionBase
	{
		public abstract void ReadSection(string curLine, TextReader sr);

		public abstract void WriteSection(TextWriter sw, GUIDToCommentMap comments);
	}
}
