/*
 * Resources build phase for the Xcode project model; the constructor sets nothing, and Create
 * fills in a new phase.
 */
using System.Collections.Generic;

namespace UnityEditor.XCodeAPI
{
	internal class PBXResourcesBuildPhase : FileGUIDListBase
	{
		public PBXResourcesBuildPhase()
		{
		}

		/// <summary>
		/// Gives a fresh PBXGUID, a mask of 2147483647 (Int32.MaxValue) as a string, an empty files
		/// list and a post-processing flag of 0.
		/// </summary>
		public static PBXResourcesBuildPhase Create()
		{
			PBXResourcesBuildPhase pbxresourcesBuildPhase = new PBXResourcesBuildPhase();
			pbxresourcesBuildPhase.guid = PBXGUID.Generate();
			pbxresourcesBuildPhase.m_Properties["isa"] = "PBXResourcesBuildPhase";
			pbxresourcesBuildPhase.m_Properties["buildActionMask"] = "2147483647";
			pbxresourcesBuildPhase.m_ListProperties["files"] = new List<string>();
			pbxresourcesBuildPhase.m_Properties["runOnlyForDeploymentPostprocessing"] = "0";
			return pbxresourcesBuildPhase;
		}
	}
}
