/*
 * Builds a configuration tree node that also carries its own untyped value, passing key, display
 * name, attributes, image index, children and category to the branch base class and setting the
 * description itself. Equality is decided by key against any other configuration parameter.
 */
using System.Collections.Generic;

namespace IxviRio
{
    internal class ConfigParameterWithBranch : ConfigParameterBranch
    {
        private object _value;

        /// <summary>
        /// Chains with an empty category.
        /// </summary>
        public ConfigParameterWithBranch(string key, string displayName, string description,
            ParameterAttributes parameterAttributes, int imageIndex, List<IConfigParameter> children)
            : this(key, displayName, description, parameterAttributes, imageIndex, children, "")
        {
        }

        public ConfigParameterWithBranch(string key, string displayName, string description,
            ParameterAttributes parameterAttributes, int imageIndex, List<IConfigParameter> children, string category)
            : base(key, displayName, parameterAttributes, imageIndex, children, category)
        {
            Description = description;
        }

        /// <summary>
        /// Two parameters are equal when their keys match, whatever their concrete types or values.
        /// Objects that are not configuration parameters fall back to the base comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is IConfigParameter)
            {
                return ((IConfigParameter) obj).Key.Equals(Key);
            }
            return base.Equals(obj);
        }

        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
