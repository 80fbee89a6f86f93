using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace LongStory.Utils
{
    /// <summary>
    /// Reads and writes the values of the story scripts, saves and settings. A value is the node's
    /// attribute of that name, else the inner XML of its first child element of that name, so
    /// inline tags such as the player name key survive for SharedUI.ReplaceTags.
    /// </summary>
    public static class XmlUtils
    {
        public static XmlNode CreateNode(XmlDocument in_document, string in_name)
        {
            return CreateNode(in_document, in_name, string.Empty);
        }

        public static XmlNode CreateNode(XmlDocument in_document, string in_name, string in_value)
        {
            XmlElement element = in_document.CreateElement(in_name);
            if (!string.IsNullOrEmpty(in_value))
            {
                element.InnerText = in_value;
            }
            return element;
        }

        /// <summary>
        /// An empty string when the value is missing; a missing mandatory value is logged as an error.
        /// </summary>
        public static string GetStringValue(XmlNode in_node, string in_tag, bool mandatory = false)
        {
            XmlNode attribute = in_node.Attributes == null ? null : in_node.Attributes.GetNamedItem(in_tag);
            if (null != attribute)
            {
                return attribute.Value;
            }

            foreach (XmlNode child in in_node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element && child.Name == in_tag)
                {
                    return child.InnerXml;
                }
            }

            if (mandatory)
            {
                Debug.LogError("Missing mandatory value '" + in_tag + "' in " + in_node.OuterXml);
            }
            return string.Empty;
        }

        public static int GetIntValue(XmlNode in_node, string in_tag)
        {
            int value;
            return int.TryParse(GetStringValue(in_node, in_tag), out value) ? value : 0;
        }

        public static bool GetBooleanValue(XmlNode in_node, string in_tag)
        {
            bool value;
            return bool.TryParse(GetStringValue(in_node, in_tag), out value) && value;
        }

        /// <summary>
        /// The node's own text split, as for a userchoice's "10|11".
        /// </summary>
        public static string[] GetMultipleStringValues(XmlNode in_node, string in_delimiter)
        {
            return in_node.InnerText.Split(new[] { in_delimiter }, System.StringSplitOptions.None);
        }

        /// <summary>
        /// The value of the tag split; an empty value gives an empty list.
        /// </summary>
        public static List<string> GetMultipleStringValues(XmlNode in_node, string in_tag, string in_delimiter)
        {
            string value = GetStringValue(in_node, in_tag);
            return string.IsNullOrEmpty(value)
                ? new List<string>()
                : new List<string>(value.Split(new[] { in_delimiter }, System.StringSplitOptions.None));
        }

        /// <summary>
        /// Null, an empty string and the scripts' word "empty" all mean no value.
        /// </summary>
        public static string HandleEmpty(string in_value)
        {
            return string.IsNullOrEmpty(in_value) || in_value == "empty" ? string.Empty : in_value;
        }
    }
}
