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

    public byte[] data;
  }

  public int version = 1;

  public List<SaveData> dataArray = new List<SaveData>();

  public object ReadData(int dataIndex)
  {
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
        if (result is ISaveCallbackReceiver)
        {
          (result as ISaveCallbackReceiver).OnAfterLoad();
        }
      }
      catch (Exception exception)
      {
        MagicDebug.DebugLogException(exception, SaveManager.singleton);
      }
    }
    return result;
  }

  public void WriteData(int dataIndex, object data)
  {
    if (data is ISaveCallbackReceiver)
    {
      (data as ISaveCallbackReceiver).OnBeforeSave();
    }
    if (dataIndex >= dataArray.Count)
    {
      MagicUtility.Resize(dataArray, dataIndex + 1);
    }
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
    SaveDataContainer.Vector3SerializationSurrogate seri1 = new SaveDataContainer.Vector3SerializationSurrogate();
    SaveDataContainer.Vector2SerializationSurrogate seri2 = new SaveDataContainer.Vector2SerializationSurrogate();
    surrogateSelector.AddSurrogate(typeof(Vector3), new StreamingContext(StreamingContextStates.All), seri1);
    surrogateSelector.AddSurrogate(typeof(Vector2), new StreamingContext(StreamingContextStates.All), seri2);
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
      Vector3 obj2 = (Vector3)obj;
      info.AddValue("x", obj2.x);
      info.AddValue("y", obj2.y);
      info.AddValue("z", obj2.z);
    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
      Vector3 obj2 = (Vector3)obj;
      obj2.x = (float)info.GetValue("x", typeof(float));
      obj2.y = (float)info.GetValue("y", typeof(float));
      obj2.z = (float)info.GetValue("z", typeof(float));
      return (object)obj2;
    }
  }

  public class Vector2SerializationSurrogate : ISerializationSurrogate
  {
    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
      Vector2 obj2 = (Vector2)obj;
      info.AddValue("x", obj2.x);
      info.AddValue("y", obj2.y);
    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
      Vector2 obj2 = (Vector2)obj;
      obj2.x = (float)info.GetValue("x", typeof(float));
      obj2.y = (float)info.GetValue("y", typeof(float));
      return (object)obj2;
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
      Guid obj2 = (Guid)obj;
      return (object)new Guid((byte[])info.GetValue("byteArray", typeof(byte[])));
    }
  }
}
