// Replacement for the maker's network library: MessageData, the binary message of the HTTP bodies, the versus socket and the save file udata.md.
//
// Format (written and read in order; every number little-endian):
//   ToDataBytes() = [1 byte operation code][the written items, in order]. CreateMessage(bytes) takes the
//   operation code from byte 0 and reads the items from byte 1 on; an empty array is operation code 0 with
//   nothing to read. Reading past the end throws EndOfStreamException.
//   int: 4 bytes. float (GetFloat): 4 bytes (IEEE single). bool: 1 byte (0/1).
//   string: int = number of bytes of its UTF-8 form, then those bytes; null = -1 and nothing more.
//   list (List<T>, IList<T>): int count (-1 = null), then each element as a value of the declared T.
//   class object: its public instance fields in declaration order, base class fields first, each written
//     by its declared type. Wherever a class object is a field or a list element it is preceded by a
//     1-byte presence flag (0 = null, nothing follows; 1 = the fields follow).
//   AddObject(x) at top level: a list is count + elements; a class object is its fields WITHOUT a flag
//     (Pakcet2Object fills an existing object, so there is nothing to mark); a primitive or string as above.
//   Pakcet2Object(target) reads, from the current cursor, what AddObject(target) would have written.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

public class MessageData
{
    private byte operationCode;
    private byte[] buffer;
    private int length;   // bytes of items written (the operation code is not in the buffer)
    private int position; // read cursor into the items

    public MessageData()
    {
        buffer = new byte[64];
    }

    public static MessageData CreateMessage(byte[] data)
    {
        MessageData message = new MessageData();
        if (data != null && data.Length > 0)
        {
            message.operationCode = data[0];
            message.Reserve(data.Length - 1);
            Buffer.BlockCopy(data, 1, message.buffer, 0, data.Length - 1);
            message.length = data.Length - 1;
        }
        return message;
    }

    public void SetOperationCode(byte code)
    {
        operationCode = code;
    }

    public byte GetOperationCode()
    {
        return operationCode;
    }

    public byte[] ToDataBytes()
    {
        byte[] bytes = new byte[length + 1];
        bytes[0] = operationCode;
        Buffer.BlockCopy(buffer, 0, bytes, 1, length);
        return bytes;
    }

    public void AddInt(int value)
    {
        WriteInt32(value);
    }

    public void AddString(string value)
    {
        WriteString(value);
    }

    public void AddObject(object obj)
    {
        if (obj == null)
            throw new ArgumentNullException(nameof(obj), "MessageData.AddObject needs an object or a list.");
        TypeModel model = TypeModel.Get(obj.GetType());
        if (model.Kind == Kind.Class)
            WriteFields(model, obj);
        else
            WriteValue(model, obj);
    }

    public int GetInt()
    {
        return BinaryPrimitives.ReadInt32LittleEndian(Take(4));
    }

    public float GetFloat()
    {
        return BinaryPrimitives.ReadSingleLittleEndian(Take(4));
    }

    public string GetString()
    {
        return ReadString();
    }

    public void Pakcet2Object(object target)
    {
        if (target == null)
            throw new ArgumentNullException(nameof(target), "MessageData.Pakcet2Object needs an existing object or list to fill.");
        TypeModel model = TypeModel.Get(target.GetType());
        switch (model.Kind)
        {
            case Kind.Class:
                ReadFields(model, target);
                break;
            case Kind.List:
                {
                    IList list = (IList)target;
                    int count = ReadCount();
                    list.Clear();
                    TypeModel element = model.Element;
                    for (int i = 0; i < count; i++)
                        list.Add(ReadValue(element, null));
                    break;
                }
            default:
                throw new ArgumentException("MessageData.Pakcet2Object cannot fill a " + target.GetType() + " in place; use the Get methods.", nameof(target));
        }
    }

    // ---------------------------------------------------------------- object graphs

    private void WriteFields(TypeModel model, object obj)
    {
        FieldInfo[] fields = model.Fields;
        TypeModel[] fieldModels = model.FieldModels;
        for (int i = 0; i < fields.Length; i++)
            WriteValue(fieldModels[i], fields[i].GetValue(obj));
    }

    private void WriteValue(TypeModel model, object value)
    {
        switch (model.Kind)
        {
            case Kind.Bool: Grow(1)[0] = (bool)value ? (byte)1 : (byte)0; break;
            case Kind.Int32: WriteInt32((int)value); break;
            case Kind.String: WriteString((string)value); break;
            case Kind.List:
                {
                    IList list = (IList)value;
                    if (list == null)
                    {
                        WriteInt32(-1);
                        break;
                    }
                    WriteInt32(list.Count);
                    TypeModel element = model.Element;
                    for (int i = 0; i < list.Count; i++)
                        WriteValue(element, list[i]);
                    break;
                }
            case Kind.Class:
                if (value == null)
                {
                    Grow(1)[0] = 0;
                }
                else
                {
                    Grow(1)[0] = 1;
                    WriteFields(model, value);
                }
                break;
        }
    }

    private void ReadFields(TypeModel model, object obj)
    {
        FieldInfo[] fields = model.Fields;
        TypeModel[] fieldModels = model.FieldModels;
        for (int i = 0; i < fields.Length; i++)
        {
            TypeModel fieldModel = fieldModels[i];
            object existing = fieldModel.IsContainer ? fields[i].GetValue(obj) : null;
            fields[i].SetValue(obj, ReadValue(fieldModel, existing));
        }
    }

    // Reads one value; existing (a list or an object already in the field) is reused when given.
    private object ReadValue(TypeModel model, object existing)
    {
        switch (model.Kind)
        {
            case Kind.Bool: return Take(1)[0] != 0;
            case Kind.Int32: return GetInt();
            case Kind.String: return ReadString();
            case Kind.List:
                {
                    int count = ReadCount();
                    if (count < 0)
                        return null;
                    IList list = existing as IList ?? (IList)model.CreateInstance();
                    list.Clear();
                    TypeModel element = model.Element;
                    for (int i = 0; i < count; i++)
                        list.Add(ReadValue(element, null));
                    return list;
                }
            case Kind.Class:
                {
                    if (Take(1)[0] == 0)
                        return null;
                    object obj = existing ?? model.CreateInstance();
                    ReadFields(model, obj);
                    return obj;
                }
        }
        throw new InvalidOperationException("MessageData: unknown kind " + model.Kind);
    }

    private int ReadCount()
    {
        int count = GetInt();
        if (count < -1)
            throw new InvalidDataException("MessageData: bad list count " + count + " at byte " + (position - 4 + 1) + ".");
        return count;
    }

    // ---------------------------------------------------------------- bytes

    private void WriteInt32(int value)
    {
        BinaryPrimitives.WriteInt32LittleEndian(Grow(4), value);
    }

    private void WriteString(string value)
    {
        if (value == null)
        {
            WriteInt32(-1);
            return;
        }
        int count = Encoding.UTF8.GetByteCount(value);
        WriteInt32(count);
        Encoding.UTF8.GetBytes(value, Grow(count));
    }

    private string ReadString()
    {
        int count = GetInt();
        if (count == -1)
            return null;
        if (count < -1)
            throw new InvalidDataException("MessageData: bad string length " + count + " at byte " + (position - 4 + 1) + ".");
        return Encoding.UTF8.GetString(Take(count));
    }

    private void Reserve(int extra)
    {
        int needed = length + extra;
        if (needed <= buffer.Length)
            return;
        int size = buffer.Length * 2;
        if (size < needed)
            size = needed;
        Array.Resize(ref buffer, size);
    }

    private Span<byte> Grow(int count)
    {
        Reserve(count);
        Span<byte> span = new Span<byte>(buffer, length, count);
        length += count;
        return span;
    }

    private ReadOnlySpan<byte> Take(int count)
    {
        if (count > length - position)
            throw new EndOfStreamException("MessageData: cannot read " + count + " bytes at byte " + (position + 1) + "; the message has " + (length + 1) + " bytes.");
        ReadOnlySpan<byte> span = new ReadOnlySpan<byte>(buffer, position, count);
        position += count;
        return span;
    }

    // ---------------------------------------------------------------- reflection, cached per type

    private enum Kind
    {
        Bool, Int32, String, List, Class
    }

    private sealed class TypeModel
    {
        private static readonly ConcurrentDictionary<Type, TypeModel> Cache = new ConcurrentDictionary<Type, TypeModel>();

        public readonly Type Type;
        public readonly Kind Kind;
        public readonly TypeModel Element;   // List
        public readonly FieldInfo[] Fields;  // Class
        private readonly Type concreteType;  // what CreateInstance makes (List<T> for an IList<T> field)
        private readonly bool creatable;     // a type with a public parameterless constructor
        private TypeModel[] fieldModels;     // filled on first use, so recursive types can be described

        public static TypeModel Get(Type type)
        {
            TypeModel model;
            if (Cache.TryGetValue(type, out model))
                return model;
            return Cache.GetOrAdd(type, new TypeModel(type));
        }

        public bool IsContainer
        {
            get { return Kind == Kind.List || Kind == Kind.Class; }
        }

        public TypeModel[] FieldModels
        {
            get
            {
                TypeModel[] models = fieldModels;
                if (models == null)
                {
                    models = new TypeModel[Fields.Length];
                    for (int i = 0; i < Fields.Length; i++)
                        models[i] = Get(Fields[i].FieldType);
                    fieldModels = models;
                }
                return models;
            }
        }

        public object CreateInstance()
        {
            if (!creatable)
                throw new InvalidOperationException("MessageData: " + Type + " needs a public parameterless constructor.");
            return Activator.CreateInstance(concreteType);
        }

        private TypeModel(Type type)
        {
            Type = type;
            concreteType = type;
            Kind = KindOf(type);
            if (Kind == Kind.List)
            {
                Type elementType = ListElementType(type);
                Element = Get(elementType);
                if (type.IsInterface)
                    concreteType = typeof(List<>).MakeGenericType(elementType);
            }
            else if (Kind == Kind.Class)
            {
                Fields = PublicFields(type);
            }
            creatable = !concreteType.IsAbstract && concreteType.GetConstructor(Type.EmptyTypes) != null;
        }

        private static Kind KindOf(Type type)
        {
            if (type == typeof(bool)) return Kind.Bool;
            if (type == typeof(int)) return Kind.Int32;
            if (type == typeof(string)) return Kind.String;
            if (type.IsValueType || type.IsArray)
                throw new NotSupportedException("MessageData cannot write or read a " + type + ".");
            if (ListElementType(type) != null && (type.IsInterface || typeof(IList).IsAssignableFrom(type)))
                return Kind.List;
            if (type == typeof(object) || type.IsInterface || type.IsAbstract || typeof(Delegate).IsAssignableFrom(type)
                || typeof(IDictionary).IsAssignableFrom(type) || typeof(IEnumerable).IsAssignableFrom(type))
                throw new NotSupportedException("MessageData cannot write or read a " + type + "; use plain classes or List<T>.");
            return Kind.Class;
        }

        // T of a List<T> or IList<T> (also of a class or interface that is or implements IList<T>); null otherwise.
        private static Type ListElementType(Type type)
        {
            if (type.IsInterface && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IList<>))
                return type.GetGenericArguments()[0];
            foreach (Type face in type.GetInterfaces())
            {
                if (face.IsGenericType && face.GetGenericTypeDefinition() == typeof(IList<>))
                    return face.GetGenericArguments()[0];
            }
            return null;
        }

        // Public instance fields in declaration order, base class first.
        private static FieldInfo[] PublicFields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                chain.Insert(0, t);
            List<FieldInfo> result = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                FieldInfo[] declared = t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                Array.Sort(declared, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
                result.AddRange(declared);
            }
            return result.ToArray();
        }
    }
}
