using System;

namespace ThisApp.Utils
{
    /// <summary>
    /// The German text of a UI text, beside its English DefaultValue.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class GermanAttribute : Attribute
    {
        public string Value { get; private set; }

        public GermanAttribute(string value)
        {
            Value = value;
        }
    }
}
