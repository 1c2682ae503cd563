/*
 * Keeps a section as its raw text lines and writes them back unchanged.
 */
using System.IO;
using System.Collections.Generic;

namespace UnityEditor.XCodeAPI
{
	internal class TextSection : SectionBase
	{
		public List<string> text = new List<string>();

		public TextSection()
		{
		}

		/// <summary>
		/// curLine is stored first, then PBXStream appends further lines, using the EndSection
		/// regex as its last-line test.
		/// </summary>
		public override void ReadSection(string curLine, TextReader sr)
		{
			this.text.Add(curLine);
			PBXStream.ReadLinesWithConditionForLastLine(sr, this.text, delegate(string s)
			{
				return PBXRegex.EndSection.IsMatch(s);
			});
		}

		public override void WriteSection(TextWriter sw, GUIDToCommentMap comments)
		{
			sw.WriteLine();
			foreach (string value in this.text)
			{
				sw.WriteLine(value);
			}
		}
	}
}
