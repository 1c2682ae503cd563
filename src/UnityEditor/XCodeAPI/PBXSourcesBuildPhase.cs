/*
 * Sources build phase for the Xcode project model, laid out the same way as the resources phase
 * except for its isa name.
 */
using System.Collections.Generic;

namespace UnityEditor.XCodeAPI
{
	internal class PBXSourcesBuildPhase : FileGUIDListBase
	{
		public PBXSourcesBuildPhase()
		{
		}

		/// <summary>
		/// Fills in a fresh PBXGUID, a mask of 2147483647, an empty files list and a
		/// post-processing flag of 0.
		/// </summary>
		public static PBXSourcesBuildPhase Create()
		{
			PBXSourcesBuildPhase pbxsourcesBuildPhase = new PBXSourcesBuildPhase();
			pbxsourcesBuildPhase.guid = PBXGUID.Generate();
			pbxsourcesBuildPhase.m_Properties["isa"] = "PBXSourcesBuildPhase";
			pbxsourcesBuildPhase.m_Properties["buildActionMask"] = "2147483647";
			pbxsourcesBuildPhase.m_ListProperties["files"] = new List<string>();
			pbxsourcesBuildPhase.m_Properties["runOnlyForDeploymentPostprocessing"] = "0";
			return pbxsourcesBuildPhase;
		}
	}
}
