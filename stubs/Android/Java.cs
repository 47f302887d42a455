// Stand-in for the Java types of Xamarin.Android (Java.Lang, Java.IO, Java.Util, Java.Math, Java.Nio, Java.Text,
// Java.Interop): plain .NET classes with the members the app calls.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>Base of every Java-side object; here a plain .NET object.</summary>
    public class Object : IJavaObject, IDisposable
    {
        public Object() { }
        public Object(IntPtr handle, JniHandleOwnership transfer) { Handle = handle; }
        public IntPtr Handle { get; private set; }
        public bool IsDisposed { get; private set; }
        /// <summary>
        /// Releases nothing and keeps Handle; Xamarin.Android deletes the JNI reference and sets
        /// Handle to IntPtr.Zero.
        /// </summary>
        public void Dispose() { Dispose(true); IsDisposed = true; GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }

        public static implicit operator Object(string value) => value == null ? null : new String(value);

        /// <summary>Wraps a .NET value as a Java object (the value itself when it already is one).</summary>
        public static Object Wrap(object value) => value == null ? null : value as Object ?? (value is string s ? new String(s) : new JavaHolder(value));

        /// <summary>The .NET value a Java object stands for (the object itself unless it wraps one).</summary>
        public static object Unwrap(Object value) => value is JavaHolder h ? h.Instance : value is String s ? s.ToString() : value;
    }

    internal sealed class JavaHolder : Object
    {
        public readonly object Instance;
        public JavaHolder(object instance) { Instance = instance; }
        public override string ToString() => Instance?.ToString();
        public override bool Equals(object obj) => obj is JavaHolder h ? Equals(h.Instance, Instance) : Equals(obj, Instance);
        public override int GetHashCode() => Instance?.GetHashCode() ?? 0;
    }

    public interface ICharSequence : IEnumerable<char>
    {
        int Length();
        char CharAt(int index);
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;
        public String(string value) { this.value = value ?? string.Empty; }
        public int Length() => value.Length;
        public char CharAt(int index) => value[index];
        public override string ToString() => value;
        public override bool Equals(object obj) => obj is String s ? s.value == value : obj is string t && t == value;
        public override int GetHashCode() => value.GetHashCode();
        public IEnumerator<char> GetEnumerator() => value.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => value.GetEnumerator();
    }

    public interface IRunnable
    {
        void Run();
    }

    public class Runnable : Object, IRunnable
    {
        readonly Action action;
        public Runnable(Action action) { this.action = action; }
        public virtual void Run() => action?.Invoke();
    }

    public static class JavaSystem
    {
        /// <summary>Ends the app: every activity is finished and the platform reports it has exited
        /// (the host process itself goes on).</summary>
        public static void Exit(int status) => Android.App.AndroidPlatform.ExitApp();

        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message) { }
    }
}

namespace Java.IO
{
    /// <summary>A path on the file system of the host.</summary>
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public File(File dir, string name) { Path = System.IO.Path.Combine(dir?.Path ?? string.Empty, name); }
        public File(string dir, string name) { Path = System.IO.Path.Combine(dir ?? string.Empty, name); }
        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string Name => System.IO.Path.GetFileName(Path);
        public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
        public bool IsDirectory => System.IO.Directory.Exists(Path);
        /// <summary>
        /// When the directory can't be made, Directory.CreateDirectory throws, where Java's mkdirs
        /// returns false.
        /// </summary>
        public bool Mkdirs() { if (IsDirectory) return false; System.IO.Directory.CreateDirectory(Path); return true; }
        public bool Delete()
        {
            if (System.IO.File.Exists(Path)) { System.IO.File.Delete(Path); return true; }
            // A directory that still has entries makes Directory.Delete throw IOException; Java's
            // delete returns false for it.
            if (System.IO.Directory.Exists(Path)) { System.IO.Directory.Delete(Path); return true; }
            return false;
        }
        public long Length() => System.IO.File.Exists(Path) ? new System.IO.FileInfo(Path).Length : 0;
        public override string ToString() => Path;
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }
}

namespace Java.Util
{
    public sealed class UUID : Java.Lang.Object
    {
        readonly Guid value;
        UUID(Guid value) { this.value = value; }
        /// <summary>
        /// Bad text throws FormatException, where Java throws IllegalArgumentException.
        /// </summary>
        public static UUID FromString(string name) => new UUID(Guid.Parse(name));
        public static UUID RandomUUID() => new UUID(Guid.NewGuid());
        public override string ToString() => value.ToString("D");
        public override bool Equals(object obj) => obj is UUID u && u.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }
}

namespace Java.Math
{
    /// <summary>Two's-complement big-endian integer, as Java's.</summary>
    public class BigInteger : Java.Lang.Object
    {
        readonly System.Numerics.BigInteger value;
        /// <summary>
        /// An empty array gives zero, where Java throws NumberFormatException.
        /// </summary>
        public BigInteger(byte[] val) { value = new System.Numerics.BigInteger(val, isUnsigned: false, isBigEndian: true); }
        public BigInteger(string val) { value = System.Numerics.BigInteger.Parse(val); }
        public short ShortValue() => unchecked((short)(ushort)(value & 0xFFFF));
        public int IntValue() => unchecked((int)(uint)(value & 0xFFFFFFFF));
        public long LongValue() => unchecked((long)(ulong)(value & ulong.MaxValue));
        public override string ToString() => value.ToString();
    }
}

namespace Java.Nio
{
    public class ByteBuffer : Java.Lang.Object
    {
        readonly byte[] array;
        ByteBuffer(byte[] array) { this.array = array; }
        public static ByteBuffer Wrap(byte[] array) => new ByteBuffer(array);
        public byte[] Array() => array;
    }
}

namespace Java.Text
{
    public class SimpleDateFormat : Java.Lang.Object
    {
        readonly string pattern;
        public SimpleDateFormat(string pattern) { this.pattern = pattern; }
        /// <summary>
        /// Only Y (Java's week year, read here as the calendar year) and a are translated; other
        /// Java letters, such as E for the day name, go to .NET unchanged.
        /// </summary>
        public string Format(DateTime date) => date.ToString(pattern.Replace('Y', 'y').Replace("a", "tt"));
    }
}

namespace Android.Runtime
{
    public static class Extensions
    {
        public static T JavaCast<T>(this IJavaObject instance) where T : class => Java.Interop.JavaObjectExtensions.JavaCast<T>(instance);
    }
}

namespace Java.Interop
{
    public static class JavaObjectExtensions
    {
        public static T JavaCast<T>(this IJavaObject instance) where T : class
        {
            if (instance == null) return null;
            // A plain .NET cast: an object whose class isn't already T throws, while
            // Xamarin.Android's JavaCast can bind the same Java object to another type.
            return instance as T ?? throw new InvalidCastException($"Unable to convert instance of type '{instance.GetType().FullName}' to type '{typeof(T).FullName}'.");
        }
    }
}
