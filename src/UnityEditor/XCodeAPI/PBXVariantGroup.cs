/*
 * Variant group node, a PBXGroup made through Create with a given name.
 */
using System.Collections.Generic;

namespace UnityEditor.XCodeAPI
{
	internal class PBXVariantGroup : PBXGroup
	{
		public PBXVariantGroup()
		{
		}

		public static PBXVariantGroup Create(string name)
		{
			// These initializers lack new, so they fill the dictionaries the base already created
			// instead of replacing them.
			return new PBXVariantGroup
			{
				guid = PBXGUID.Generate(),
				m_Properties = 
				{
					["isa"] = "PBXVariantGroup",
					["name"] = name,
					["sourceTree"] = "<group>"
				},
				m_ListProperties = 
				{
					["children"] = new List<string>()
				}
			};
		}
	}
}
