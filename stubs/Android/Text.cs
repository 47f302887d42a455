// Stand-in for Android.Text and Android.Text.Style: char sequences with spans, text watchers' event arguments,
// input filters and input types.
using System;
using System.Collections.Generic;
using System.Linq;
using Java.Lang;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        ClassDatetime = 4,
        NumberFlagSigned = 4096,
        NumberFlagDecimal = 8192,
        NumberVariationPassword = 16,
        TextVariationEmailAddress = 32,
        TextVariationPassword = 128,
        TextVariationVisiblePassword = 144,
        TextFlagCapSentences = 16384,
        TextFlagMultiLine = 131072,
        TextFlagNoSuggestions = 524288,
    }

    public enum SpanTypes
    {
        ExclusiveExclusive = 33,
        ExclusiveInclusive = 34,
        InclusiveExclusive = 17,
        InclusiveInclusive = 18,
    }

    public interface ISpanned : ICharSequence
    {
        Java.Lang.Object[] GetSpans(int queryStart, int queryEnd, Type kind);
    }

    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
        void RemoveSpan(Java.Lang.Object what);
    }

    public interface IEditable : ISpannable
    {
    }

    public class SpannableString : Java.Lang.Object, ISpannable
    {
        readonly string text;
        readonly List<(Java.Lang.Object What, int Start, int End)> spans = new List<(Java.Lang.Object, int, int)>();
        public SpannableString(string source) { text = source ?? string.Empty; }
        public SpannableString(ICharSequence source) : this(source?.ToString()) { }
        public int Length() => text.Length;
        public char CharAt(int index) => text[index];
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            if (start < 0 || end > text.Length || start > end)
                throw new IndexOutOfRangeException($"setSpan ({start} ... {end}) ends beyond length {text.Length}");
            // Android's SpannableString moves an object that is already a span to the new range.
            // This stub adds a second entry instead, so the same object can come back twice from
            // GetSpans.
            spans.Add((what, start, end));
        }
        public void RemoveSpan(Java.Lang.Object what) => spans.RemoveAll(s => s.What == what);
        public Java.Lang.Object[] GetSpans(int queryStart, int queryEnd, Type kind) =>
            spans.Where(s => s.Start <= queryEnd && s.End >= queryStart && (kind == null || kind.IsInstanceOfType(s.What))).Select(s => s.What).ToArray();
        public override string ToString() => text;
        public IEnumerator<char> GetEnumerator() => text.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => text.GetEnumerator();
    }

    public interface IInputFilter
    {
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    /// <summary>Keeps a text within a number of characters.</summary>
    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max) { Max = max; }
        public int Max { get; }
        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            int keep = Max - (dest.Length() - (dend - dstart));
            if (keep <= 0) return new Java.Lang.String(string.Empty);
            if (keep >= end - start) return null;
            // Android's LengthFilter shortens the cut by one when it would end inside a surrogate
            // pair, and it keeps the source's spans. This stub cuts at exactly keep characters and
            // returns a plain string.
            return new Java.Lang.String(source.ToString().Substring(start, keep));
        }
    }

    public interface ITextWatcher
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);
        void OnTextChanged(ICharSequence s, int start, int before, int count);
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
    }
}

namespace Android.Text.Style
{
    public class ForegroundColorSpan : Java.Lang.Object
    {
        public ForegroundColorSpan(Android.Graphics.Color color) { ForegroundColor = color.ToArgb(); }
        public ForegroundColorSpan(int color) { ForegroundColor = color; }
        public int ForegroundColor { get; }
    }
}

namespace Android.Text.Method
{
    /// <summary>Shows a text field's characters as dots.</summary>
    public class PasswordTransformationMethod : Java.Lang.Object
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }
}
