/*
 * Holds one group node of the parameter tree: a key, display name, attributes, image index,
 * category and description wrapped around a list of child parameters. The two shorter constructors
 * chain down to the full one, which turns a null children list into an empty one and a null
 * category into an empty string. Children has no setter, so it is never null. Visibility is read
 * from the Hidden bit of the attributes.
 */
using System.Collections.Generic;

namespace IxviRio
{
    /// <summary>
    /// A group node of the parameter tree: it holds no device value of its own, only children.
    /// The key of a pure branch is never looked up among the device values.
    /// </summary>
    internal class ConfigParameterBranch : IConfigParameter
    {
        private string _key;
        private string _displayName;
        /// <summary>
        /// Starts empty rather than null; no constructor sets it, only the setter does.
        /// </summary>
        private string _description = "";
        private string _category;
        private ParameterAttributes _parameterAttributes;
        private int _imageIndex;
        /// <summary>
        /// This is the caller's list itself, not a copy, so changes made through Children or by the
        /// caller are seen by both.
        /// </summary>
        private List<IConfigParameter> _children;

        /// <summary>
        /// Uses no attributes, image index -1 and an empty category.
        /// </summary>
        public ConfigParameterBranch(string key, string displayName, List<IConfigParameter> children)
            : this(key, displayName, ParameterAttributes.None, -1, children)
        {
        }

        public ConfigParameterBranch(string key, string displayName, ParameterAttributes parameterAttributes,
            int imageIndex, List<IConfigParameter> children)
            : this(key, displayName, parameterAttributes, imageIndex, children, "")
        {
        }

        public ConfigParameterBranch(string key, string displayName, ParameterAttributes parameterAttributes,
            int imageIndex, List<IConfigParameter> children, string category)
        {
            _key = key;
            _displayName = displayName;
            _parameterAttributes = parameterAttributes;
            _imageIndex = imageIndex;
            _children = children ?? new List<IConfigParameter>();
            _category = category ?? "";
        }

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        public ParameterAttributes ParameterAttributes
        {
            get { return _parameterAttributes; }
            set { _parameterAttributes = value; }
        }

        public int ImageIndex
        {
            get { return _imageIndex; }
        }

        public List<IConfigParameter> Children
        {
            get { return _children; }
        }

        public bool IsVisible
        {
            // A bitwise test: any attribute value that includes Hidden makes the branch invisible,
            // whatever other flags it carries, and None leaves it visible.
            get { return (_parameterAttributes & ParameterAttributes.Hidden) == 0; }
        }
    }
}
