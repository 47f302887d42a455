// Stand-in for MvvmCross 5's value converters (MvvmCross.Platform.Converters).
using System;
using System.Globalization;

namespace MvvmCross.Platform.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>
    /// Values a converter returns when it gives no value (UnsetValue) or wants the target left
    /// as it is (DoNothing).
    /// </summary>
    public static class MvxBindingConstant
    {
        public static readonly object DoNothing = new object();

        public static readonly object UnsetValue = new object();
    }

    public abstract class MvxValueConverter : IMvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return MvxBindingConstant.UnsetValue;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return MvxBindingConstant.UnsetValue;
        }
    }

    /// <summary>
    /// A conversion that fails (a value of another type, or an error in the converter) gives
    /// UnsetValue, as in MvvmCross; the error goes to the trace.
    /// </summary>
    internal static class MvxConversion
    {
        public static object Safely<T>(Func<T> convert)
        {
            try
            {
                return convert();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("MvxValueConverter: conversion failed " + e);
                return MvxBindingConstant.UnsetValue;
            }
        }
    }

    public abstract class MvxValueConverter<TFrom> : IMvxValueConverter
    {
        /// <summary>
        /// The object-typed Convert and ConvertBack of both generic converters are explicit
        /// interface members here, so a caller holding the concrete converter type reaches only the
        /// protected typed overloads; in MvvmCross they are public.
        /// </summary>
        object IMvxValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return MvxConversion.Safely(() => Convert((TFrom)value, targetType, parameter, culture));
        }

        object IMvxValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return MvxConversion.Safely(() => ConvertBack(value, targetType, parameter, culture));
        }

        protected virtual object Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        protected virtual TFrom ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        object IMvxValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return MvxConversion.Safely(() => Convert((TFrom)value, targetType, parameter, culture));
        }

        object IMvxValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return MvxConversion.Safely(() => ConvertBack((TTo)value, targetType, parameter, culture));
        }

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
