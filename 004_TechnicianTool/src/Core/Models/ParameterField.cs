/*
 * Describes one field as a .NET Type, a string value and an integer length. The parameterless
 * constructor leaves Type and Value null and Length at 0.
 */
using System;

namespace TechnicianTool.Core.Models
{
    public class ParameterField
    {
        public Type Type { get; set; }
        public string Value { get; set; }
        public int Length { get; set; }

        public ParameterField()
        {
        }

        public ParameterField(Type type, string value, int length)
        {
            Type = type;
            Value = value;
            Length = length;
        }
    }
}
