/*
 * Configuration list object for the Xcode project model; buildConfigurations is its main list of
 * GUIDs, exposed as buildConfig.
 */
using System.Collections.Generic;

namespace UnityEditor.XCodeAPI
{
	internal class XCConfigurationList : GUIDListBase
	{
		public XCConfigurationList()
		{
		}

		protected override string mainListName
		{
			get
			{
				return "buildConfigurations";
			}
		}

		public List<string> buildConfig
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
				return XCConfigurationList.knownProps;
			}
		}

		/// <summary>
		/// Starts a new list with a fresh PBXGUID, an empty buildConfigurations list and
		/// defaultConfigurationIsVisible set to 0.
		/// </summary>
		public static XCConfigurationList Create()
		{
			XCConfigurationList xcConfigurationList = new XCConfigurationList();
			xcConfigurationList.guid = PBXGUID.Generate();
			xcConfigurationList.m_Properties["isa"] = "XCConfigurationList";
			xcConfigurationList.m_ListProperties["buildConfigurations"] = new List<string>();
			xcConfigurationList.m_Properties["defaultConfigurationIsVisible"] = "0";
			return xcConfigurationList;
		}

		/// <summary>
		/// Only isa and buildConfigurations are listed, and buildConfigurations is the commented
		/// GUID list.
		/// </summary>
		private static SortedDictionary<string, PropertyType> knownProps = new SortedDictionary<string, PropertyType>
		{
			{
				"isa",
				PropertyType.Regular
			},
			{
				"buildConfigurations",
				PropertyType.CommentedGuidList
			}
		};
	}
}
