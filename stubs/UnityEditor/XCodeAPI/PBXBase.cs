// Stand-in for the engine editor's Xcode project API: the base classes and helpers that
// src/UnityEditor/XCodeAPI uses, written from those callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEditor.XCodeAPI
{
    internal enum PropertyType
    {
        Regular,
        RegularList,
        CommentedGuidList
    }

    internal class PBXObject
    {
        public string guid;
        internal Dictionary<string, string> m_Properties = new Dictionary<string, string>();
        internal Dictionary<string, List<string>> m_ListProperties = new Dictionary<string, List<string>>();
    }

    internal abstract class GUIDListBase : PBXObject
    {
        protected abstract string mainListName { get; }

        protected virtual SortedDictionary<string, PropertyType> knownProperties
        {
            get { return new SortedDictionary<string, PropertyType>(); }
        }

        protected List<string> mainList
        {
            get
            {
                if (!m_ListProperties.ContainsKey(mainListName))
                    m_ListProperties[mainListName] = new List<string>();
                return m_ListProperties[mainListName];
            }
        }
    }

    internal class FileGUIDListBase : GUIDListBase
    {
        protected override string mainListName
        {
            get { return "files"; }
        }
    }

    internal class PBXGroup : GUIDListBase
    {
        protected override string mainListName
        {
            get { return "children"; }
        }
    }

    /// <summary>Only passed through to WriteSection here; TextSection writes no comments.</summary>
    internal class GUIDToCommentMap
    {
    }

    internal static class PBXGUID
    {
        private static Random random = new Random();

        /// <summary>A new 24-digit upper-case hex id, as Xcode project files use.</summary>
        public static string Generate()
        {
            byte[] bytes = new byte[12];
            lock (random)
                random.NextBytes(bytes);
            return Convert.ToHexString(bytes);
        }
    }

    internal static class PBXRegex
    {
        public static readonly Regex EndSection = new Regex(@"^\s*/\*\s*End\s+\S+\s+section\s*\*/\s*$");
    }

    internal static class PBXStream
    {
        /// <summary>
        /// Adds lines to list up to and including the first one that satisfies condition, or to
        /// the end of the reader.
        /// </summary>
        public static void ReadLinesWithConditionForLastLine(TextReader sr, List<string> list, Func<string, bool> condition)
        {
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                list.Add(line);
                if (condition(line))
                    break;
            }
        }
    }
}
