/*
 * AutoMapper type converters that turn strings into long or int and back; each Convert uses only
 * its source argument, leaving destination and context unused.
 */
using AutoMapper;
using Microsoft.AppCenter.Crashes;
using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;
using System;

namespace TechnicianTool.Core
{
    public class LongTypeConverter : ITypeConverter<string, long>
    {
        public long Convert(string source, long destination, ResolutionContext context)
        {
            // A null string throws a plain Exception; other bad input is left to long.Parse, which
            // throws FormatException for text like "12a" and OverflowException beyond long's
            // range.
            if (source == null)
                throw new Exception("null string value cannot convert to non-nullable return type.");

            return long.Parse(source);
        }
    }

    public class IntTypeConverter : ITypeConverter<string, int>
    {
        public int Convert(string source, int destination, ResolutionContext context)
        {
            if (source == null)
                throw new Exception("null string value cannot convert to non-nullable return type.");

            // Same rules as the long converter, but overflow starts beyond int's range, so
            // "3000000000" throws here.
            return int.Parse(source);
        }
    }

    public class StringLongTypeConverter : ITypeConverter<long, string>
    {
        public string Convert(long source, string destination, ResolutionContext context)
        {
            return source.ToString();
        }
    }

    public class StringIntTypeConverter : ITypeConverter<int, string>
    {
        public string Convert(int source, string destination, ResolutionContext context)
        {
            return source.ToString();
        }
    }
}
