/*
 * Writes a generic list to a file with BinaryFormatter and reads it back, limiting which types the
 * reader may create. Writing overwrites the target file and lets any exception escape. Reading
 * catches every exception and returns an empty list instead. While reading, ListBinder resolves
 * each type named in the stream and throws for any type outside its allowed set, which aborts
 * deserialization and ends in that empty result.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class SerializeTool
{

    /// <summary>
    /// 序列化一个对象列表
    /// </summary>
    /// <example>
    /// SerializeMethod(questList,Application.dataPath+"/AppMain/CSharp/Data/SerializeNew/FileName.dat");
    /// </example>
    /// <param name="list">对象</param>
    /// <param name="path">保存文件路径</param>
    public static void SerializeMethod<T>(List<T> list, string path)
    {
        // FileMode.Create makes the file if it is missing and empties it if it exists. Errors are
        // not caught here.
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            BinaryFormatter format = new BinaryFormatter();
            format.Serialize(stream, list);
        }
    }

    /// <summary>
    /// 反序列化一个文件
    /// </summary>
    /// <example>
    /// DeSerializeMethod(Application.dataPath+"/AppMain/CSharp/Data/SerializeNew/FileName.dat");
    /// </example>
    /// <param name="path">文件路径</param>
    /// <returns>一个对象列表</returns>
    public static List<T> DeSerializeMethod<T>(string path)
    {
        // Starting empty means a missing file, a rejected type or a corrupt stream all give an
        // empty list. If the stream holds an object that is not a List<T>, the as cast below
        // yields null instead.
        List<T> questList = new List<T>();
        try
        {
            using (FileStream streamRead = new FileStream(path, FileMode.Open))
            {
                BinaryFormatter formatRead = new BinaryFormatter();
                // The binder has to be set before Deserialize so that every type named in the
                // stream passes through IsAllowed.
                formatRead.Binder = new ListBinder<T>();
                questList = formatRead.Deserialize(streamRead) as List<T>;
            }
        }
        catch
        { }
        return questList;
    }

    private sealed class ListBinder<T> : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // A type whose assembly can't be loaded or whose name isn't found comes back null and
            // is rejected in the same way as a disallowed type.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Type not allowed: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// The allowed set is: arrays of allowed element types, primitives, enums, string, decimal,
        /// DateTime, any type from T's assembly, and System.Collections.Generic types whose type
        /// arguments are all allowed. Delegates are checked first, so they are refused even when
        /// declared in T's assembly. E.g. List&lt;int&gt; passes, while Dictionary&lt;string,
        /// Action&gt; fails on Action.
        /// </summary>
        private static bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
            {
                return true;
            }
            if (type.Assembly == typeof(T).Assembly)
            {
                return true;
            }
            if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
            {
                foreach (Type arg in type.GetGenericArguments())
                {
                    if (!IsAllowed(arg))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
