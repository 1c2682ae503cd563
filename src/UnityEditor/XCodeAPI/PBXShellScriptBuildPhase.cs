/*
 * Shell script build phase for the Xcode project model. Its overrides tell GUIDListBase that files
 * is its main list and which property types it knows, and file returns that main list.
 */
using System.Collections.Generic;

namespace UnityEditor.XCodeAPI
{
	internal class PBXShellScriptBuildPhase : GUIDListBase
	{
		public PBXShellScriptBuildPhase()
		{
		}

		protected override string mainListName
		{
			get
			{
				return "files";
			}
		}

		public List<string> file
		{
			get
			{
				return this.mainList;
			}
		}

		protected override SortedDictionary<string, PropertyType> knownProperties
		{
			get
			{
				return PBXShellScriptBuildPhase.knownProps;
			}
		}

		/// <summary>
		/// One static table shared by all instances: files holds commented GUIDs, inputPaths and
		/// outputPaths are plain lists, and the rest are single values.
		/// </summary>
		private static SortedDictionary<string, PropertyType> knownProps = new SortedDictionary<string, PropertyType>
		{
			{
				"isa",
				PropertyType.Regular
			},
			{
				"buildActionMask",
				PropertyType.Regular
			},
			{
				"files",
				PropertyType.CommentedGuidList
			},
			{
				"inputPaths",
				PropertyType.RegularList
			},
			{
				"outputPaths",
				PropertyType.RegularList
			},
			{
				"shellPath",
				PropertyType.Regular
			},
			{
				"shellScript",
				PropertyType.Regular
			},
			{
				"runOnlyForDeploymentPostprocessing",
				PropertyType.Regular
			}
		};
	}
}
