/*
 * Describes one parameter value as text, with a runtime type and a length; the empty constructor
 * leaves type and value null and length zero.
 */
using System;

namespace TechnicianTool.Core.Models
{
    public class ParameterItem
    {
        public Type Type { get; set; }

        public string Value { get; set; }

        public int Length { get; set; }
        public ParameterItem()
        {
        }

        public ParameterItem(Type type, string value, int length)
        {
            this.Type = type;
            this.Value = value;
            this.Length = length;
        }
    }
}
