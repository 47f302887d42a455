// Stand-in for MvvmCross 5's MvxStringToTypeParser (MvvmCross.Platform.Platform): reads navigation values from their text.
using System;
using System.ComponentModel;
using System.Globalization;

namespace MvvmCross.Platform.Platform
{
    public class MvxStringToTypeParser
    {
        public bool TypeSupported(Type targetType)
        {
            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            return type == typeof(string) || type.IsEnum || type.IsPrimitive || type == typeof(decimal)
                || type == typeof(Guid) || type == typeof(DateTime) || type == typeof(DateTimeOffset);
        }

        /// <summary>
        /// The value of the text as the target type; null text gives the type's default value.
        /// </summary>
        public object ReadValue(string rawValue, Type targetType, string fieldOrParameterName)
        {
            var underlying = Nullable.GetUnderlyingType(targetType);
            if (rawValue == null)
            {
                return targetType.IsValueType && underlying == null ? Activator.CreateInstance(targetType) : null;
            }

            var type = underlying ?? targetType;
            if (type == typeof(string))
            {
                return rawValue;
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, rawValue, true);
            }

            try
            {
                return TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.InvariantCulture, rawValue);
            }
            catch (Exception e)
            {
                throw new FormatException(string.Format("Cannot read '{0}' as {1} for {2}", rawValue, type.Name, fieldOrParameterName), e);
            }
        }
    }

    /// <summary>
    /// An action that a setup finds in the platform's assembly and runs at start.
    /// </summary>
    public interface IMvxBootstrapAction
    {
        void Run();
    }
}
