// Stand-in of the Java runtime that Xamarin binds (Java.Lang, Java.Lang.Reflect, Java.IO,
// Java.Interop), over .NET reflection and System.IO.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject
    {
        static long s_lHandles;

        /// <summary>Every object has a handle of its own; zero stands for a null Java reference.</summary>
        public IntPtr Handle { get; } = new IntPtr(Interlocked.Increment(ref s_lHandles));

        public Class Class => new Class(GetType());

        /// <summary>
        /// Empty in this stub, unlike Xamarin, where Dispose releases the object's JNI reference.
        /// </summary>
        public void Dispose()
        {
        }

        public static implicit operator Object(bool value)
        {
            return new Boolean(value);
        }

        public static explicit operator bool(Object value)
        {
            return ((Boolean)value).Value;
        }
    }

    public class Boolean : Object
    {
        public static Class Type => new Class(typeof(bool));

        public Boolean(bool value)
        {
            Value = value;
        }

        public bool Value { get; }
    }

    public class Class : Object
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal System.Type m_oType;

        internal Class(System.Type oType)
        {
            m_oType = oType;
        }

        public string Name => m_oType.FullName;

        public static Class ForName(string className)
        {
            return new Class(typeof(Object).Assembly.GetType(className, true));
        }

        public Reflect.Field GetDeclaredField(string name)
        {
            return new Reflect.Field(m_oType.GetField(name, Declared) ?? throw new MissingFieldException(Name, name));
        }

        public Reflect.Method GetDeclaredMethod(string name, params Class[] parameterTypes)
        {
            return Find(name, parameterTypes, Declared);
        }

        public Reflect.Method GetMethod(string name, params Class[] parameterTypes)
        {
            return Find(name, parameterTypes, BindingFlags.Instance | BindingFlags.Public);
        }

        Reflect.Method Find(string sName, Class[] aoTypes, BindingFlags eFlags)
        {
            return new Reflect.Method(m_oType.GetMethod(sName, eFlags, null, aoTypes.Select(c => c.m_oType).ToArray(), null)
                ?? throw new MissingMethodException(Name, sName));
        }
    }

    public static class Math
    {
        public const double Pi = System.Math.PI;
    }
}

namespace Java.Lang.Reflect
{
    public class Field : Java.Lang.Object
    {
        FieldInfo m_oField;

        internal Field(FieldInfo oField)
        {
            m_oField = oField;
        }

        public bool Accessible { get; set; }

        /// <summary>
        /// Accessible is ignored here, so a private field is read whether or not it was set, unlike
        /// Java, which throws IllegalAccessException for a field that is not accessible.
        /// </summary>
        public Java.Lang.Object Get(Java.Lang.Object obj)
        {
            return (Java.Lang.Object)m_oField.GetValue(obj);
        }
    }

    public class Method : Java.Lang.Object
    {
        MethodInfo m_oMethod;

        internal Method(MethodInfo oMethod)
        {
            m_oMethod = oMethod;
        }

        public bool Accessible { get; set; }

        /// <summary>Java booleans cross as Java.Lang.Boolean, as the JNI boxes them.</summary>
        public Java.Lang.Object Invoke(Java.Lang.Object obj, params Java.Lang.Object[] args)
        {
            object oResult = m_oMethod.Invoke(obj, args.Select(a => a is Java.Lang.Boolean ? (object)((Java.Lang.Boolean)a).Value : a).ToArray());
            return oResult is bool ? new Java.Lang.Boolean((bool)oResult) : (Java.Lang.Object)oResult;
        }
    }
}

namespace Java.IO
{
    public class IOException : System.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }

    public class File : Java.Lang.Object
    {
        string m_sPath;

        public File(string pathname)
        {
            m_sPath = pathname;
        }

        public File(File parent, string child)
        {
            m_sPath = Path.Combine(parent.m_sPath, child);
        }

        public string AbsolutePath => Path.GetFullPath(m_sPath);

        public bool Exists()
        {
            return System.IO.File.Exists(m_sPath) || Directory.Exists(m_sPath);
        }

        public bool Mkdirs()
        {
            // Gives true when the folder already exists, unlike Java's mkdirs, which gives false
            // when it creates nothing.
            return Directory.CreateDirectory(m_sPath).Exists;
        }
    }

    public class FileOutputStream : Java.Lang.Object
    {
        FileStream m_oStream;

        public FileOutputStream(string name)
        {
            m_oStream = new FileStream(name, FileMode.Create);
        }

        public void Write(byte[] buffer)
        {
            m_oStream.Write(buffer, 0, buffer.Length);
        }

        public void Close()
        {
            m_oStream.Close();
        }
    }

    public class RandomAccessFile : Java.Lang.Object
    {
        FileStream m_oStream;

        public RandomAccessFile(File file, string mode)
        {
            // The mode is ignored: the file is always opened read-only and must already exist,
            // unlike Java, where "rw" opens for writing and creates a missing file.
            m_oStream = new FileStream(file.AbsolutePath, FileMode.Open, FileAccess.Read);
        }

        public long Length()
        {
            return m_oStream.Length;
        }

        public void ReadFully(byte[] buffer)
        {
            m_oStream.ReadExactly(buffer);
        }

        public void Close()
        {
            m_oStream.Close();
        }
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportAttribute : Attribute
    {
    }
}

namespace Javax.Security.Cert
{
    internal class CertPlaceholder
    {
    }
}
