/*
 * Holds a save as a versioned list of entries, each a BinaryFormatter payload tagged with its type
 * name and addressed by index. WriteData serializes an object into one entry, growing the list as
 * needed, and ReadData turns an entry back into an object. Both honour ISaveCallbackReceiver, so
 * an object can prepare itself before saving and fix itself up after loading. Vector2 and Vector3
 * go through surrogates registered for every streaming context. Reads pass each type name through
 * SaveTypeBinder before building anything, and failures in either direction are logged, not
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Magic.Helpers;
using Magic;
using UnityEngine;

[Serializable]
public class SaveDataContainer
{
  [Serializable]
  public class SaveData
  {
    public string dataType;

    /// <summary>
    /// Raw serialized bytes; a null payload reads back as null.
    /// </summary>
    public byte[] data;
  }

  public int version = 1;

  public List<SaveData> dataArray = new List<SaveData>();

  public object ReadData(int dataIndex)
  {
    // An index past the end, a missing entry or a missing payload all read as null rather than
    // throwing.
    if (dataIndex >= dataArray.Count || dataArray[dataIndex] == null || dataArray[dataIndex].data == null)
    {
      return null;
    }
    object result = null;
    BinaryFormatter binaryFormatter = new BinaryFormatter();
    binaryFormatter.SurrogateSelector = GetSaveContainerSurrogateSelector();
    binaryFormatter.Binder = new SaveTypeBinder();
    using (MemoryStream memoryStream = new MemoryStream(dataArray[dataIndex].data))
    {
      try
      {
        if (memoryStream != null)
        {
          result = binaryFormatter.Deserialize(memoryStream);
        }
        // The callback runs only after a successful deserialize, so a half-built object never
        // receives it.
        if (result is ISaveCallbackReceiver receiver)
        {
          receiver.OnAfterLoad();
        }
      }
      catch (Exception exception)
      {
        // A type rejected by SaveTypeBinder throws a SerializationException inside Deserialize and
        // lands here, so the read returns null.
        MagicDebug.DebugLogException(exception, SaveManager.singleton);
      }
    }
    return result;
  }

  public void WriteData(int dataIndex, object data)
  {
    // The object gets this call before serialization, so any field changes it makes are included
    // in what is written.
    if (data is ISaveCallbackReceiver receiver)
    {
      receiver.OnBeforeSave();
    }
    if (dataIndex >= dataArray.Count)
    {
      MagicUtility.Resize(dataArray, dataIndex + 1);
    }
    // Growing the list can leave null gaps, so an entry object is created on the first write to
    // that index.
    if (dataArray[dataIndex] == null)
    {
      dataArray[dataIndex] = new SaveData();
    }
    BinaryFormatter binaryFormatter = new BinaryFormatter();
    binaryFormatter.SurrogateSelector = GetSaveContainerSurrogateSelector();
    using (MemoryStream memoryStream = new MemoryStream())
    {
      try
      {
        binaryFormatter.Serialize(memoryStream, data);
        // The type name and bytes are set only after Serialize succeeds, so a failed write leaves
        // the entry's previous contents in place.
        dataArray[dataIndex].dataType = data.GetType().ToString();
        dataArray[dataIndex].data = memoryStream.ToArray();
      }
      catch (Exception exception)
      {
        MagicDebug.DebugLogException(exception, SaveManager.singleton);
      }
    }
  }

  private SurrogateSelector GetSaveContainerSurrogateSelector()
  {
    SurrogateSelector surrogateSelector = new SurrogateSelector();
    surrogateSelector.AddSurrogate(typeof(Vector3), new StreamingContext(StreamingContextStates.All), new Vector3SerializationSurrogate());
    surrogateSelector.AddSurrogate(typeof(Vector2), new StreamingContext(StreamingContextStates.All), new Vector2SerializationSurrogate());
    return surrogateSelector;
  }

  /// <summary>
  /// Lets a read build only the types that a save holds: those of this SDK and of the game built
  /// on it, enums, primitives, strings, dates, the vectors that the surrogates carry, and the
  /// arrays, generic collections and tuples of these. Any other type stops the read.
  /// </summary>
  public class SaveTypeBinder : SerializationBinder
  {
    public override Type BindToType(string assemblyName, string typeName)
    {
      // Type.GetType returns null for a type it cannot find, which is then refused like any
      // disallowed type.
      Type type = Type.GetType(typeName + ", " + assemblyName);
      if (type == null || !IsSaveType(type))
      {
        throw new SerializationException("A save cannot hold the type " + typeName);
      }
      return type;
    }

    static bool IsSaveType(Type type)
    {
      if (type.IsArray)
      {
        return IsSaveType(type.GetElementType());
      }
      // For example, List<Vector3> or Dictionary<string, int> pass because every type argument
      // passes. A generic type from any other namespace falls through to the assembly checks
      // below.
      if (type.IsGenericType && (type.Namespace == "System" || type.Namespace == "System.Collections.Generic"))
      {
        return Array.TrueForAll(type.GetGenericArguments(), IsSaveType);
      }
      Assembly sdk = typeof(SaveDataContainer).Assembly;
      return type.IsEnum || type.IsPrimitive || type == typeof(string) || type == typeof(DateTime) || type == typeof(Guid)
        || type == typeof(Vector2) || type == typeof(Vector3)
        || type.Assembly == sdk || Array.Exists(type.Assembly.GetReferencedAssemblies(), name => name.Name == sdk.GetName().Name);
    }
  }

  public class Vector3SerializationSurrogate : ISerializationSurrogate
  {
    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
      Vector3 vector = (Vector3)obj;
      info.AddValue("x", vector.x);
      info.AddValue("y", vector.y);
      info.AddValue("z", vector.z);
    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
      // obj arrives as a boxed Vector3, so the fields are set on an unboxed copy, and that
      // returned copy is the object the formatter uses.
      Vector3 vector = (Vector3)obj;
      vector.x = (float)info.GetValue("x", typeof(float));
      vector.y = (float)info.GetValue("y", typeof(float));
      vector.z = (float)info.GetValue("z", typeof(float));
      return vector;
    }
  }

  public class Vector2SerializationSurrogate : ISerializationSurrogate
  {
    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
      Vector2 vector = (Vector2)obj;
      info.AddValue("x", vector.x);
      info.AddValue("y", vector.y);
    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
      // Same copy-and-return pattern as the Vector3 surrogate, with two components.
      Vector2 vector = (Vector2)obj;
      vector.x = (float)info.GetValue("x", typeof(float));
      vector.y = (float)info.GetValue("y", typeof(float));
      return vector;
    }
  }

  public class GuidSerializationSurrogate : ISerializationSurrogate
  {
    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
      Guid guid = (Guid)obj;
      info.AddValue("byteArray", guid.ToByteArray());
    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
      return new Guid((byte[])info.GetValue("byteArray", typeof(byte[])));
    }
  }
}
