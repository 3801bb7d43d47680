using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;

namespace Util
{
	/// <summary>
	/// Makes the objects a list file is read into.
	/// </summary>
	public interface IObjCreator
	{
		object CreateNew();
	}

	/// <summary>
	/// How a list file is stored: plain, compressed, or either (read both ways, written compressed).
	/// </summary>
	public enum ESavingFlagAttribute
	{
		PLAIN_SERIALIZACION = 1,
		ZIP_SERIALIZACION = 2,
		Both = PLAIN_SERIALIZACION | ZIP_SERIALIZACION
	}

	/// <summary>
	/// Saves objects as their instance fields (by declaring type and name) and reads them back into
	/// objects of the same or a derived type, so a list saved by one process is rebuilt by another.
	/// Fields of delegate type and [NonSerialized] fields are left out; nested objects, byte
	/// arrays, enums, strings and the simple value types are kept.
	/// </summary>
	public static class SmartSerializer
	{
		private const int Magic = 0x53534C31; // "SSL1"

		private enum Tag : byte { Null, Bool, Byte, Int16, UInt16, Int32, UInt32, Int64, UInt64, Double, Single, Char, String, Bytes, DateTime, TimeSpan, Enum, Object, SByte }

		public static void Serialize(string _File, IEnumerable _Objects, ESavingFlagAttribute _Flag)
		{
			// Buffers the objects so their count can be written before them; _Objects is
			// enumerated once.
			List<object> objs = new List<object>();
			foreach (object o in _Objects)
				objs.Add(o);

			// Writes a temporary file and only then replaces _File, so a failed write leaves the
			// old list in place.
			string tmp = _File + BaseParams.TmpExtension;
			using (FileStream fs = new FileStream(tmp, FileMode.Create, FileAccess.Write))
			{
				Stream s = fs;
				// Both has the ZIP bit set, so Both writes compressed.
				if ((_Flag & ESavingFlagAttribute.ZIP_SERIALIZACION) != 0)
					s = new GZipStream(fs, CompressionMode.Compress);
				using (BinaryWriter w = new BinaryWriter(s))
				{
					w.Write(Magic);
					w.Write(objs.Count);
					foreach (object o in objs)
						WriteObject(w, o);
				}
			}
			if (File.Exists(_File))
				File.Delete(_File);
			File.Move(tmp, _File);
		}

		/// <summary>
		/// Reads every object of _File into a new object of _Creator. With _SkipUnknownFields a field
		/// the new object lacks is skipped, else it is an error.
		/// </summary>
		public static void Deserialize(string _File, IObjCreator _Creator, ESavingFlagAttribute _Flag, bool _SkipUnknownFields)
		{
			using (FileStream fs = new FileStream(_File, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				// Gzip data starts with bytes 1F 8B. An empty or one-byte file counts as plain,
				// and the seek undoes the bytes read.
				bool zipped = fs.ReadByte() == 0x1f && fs.ReadByte() == 0x8b;
				fs.Seek(0, SeekOrigin.Begin);
				// The stored form must be one _Flag allows.
				if (zipped && (_Flag & ESavingFlagAttribute.ZIP_SERIALIZACION) == 0 ||
					!zipped && (_Flag & ESavingFlagAttribute.PLAIN_SERIALIZACION) == 0)
					throw new InvalidDataException(_File + " is not stored as " + _Flag);
				Stream s = zipped ? (Stream)new GZipStream(fs, CompressionMode.Decompress) : fs;
				using (BinaryReader r = new BinaryReader(s))
				{
					if (r.ReadInt32() != Magic)
						throw new InvalidDataException(_File + " is not a saved list");
					int count = r.ReadInt32();
					for (int i = 0; i < count; i++)
					{
						// The stored type name is skipped; every object comes from _Creator.
						r.ReadString();
						ReadFields(r, _Creator.CreateNew(), _SkipUnknownFields);
					}
				}
			}
		}

		private static IEnumerable<FieldInfo> Fields(Type _Type)
		{
			// Walks from the type up to object with DeclaredOnly, so private base fields are
			// included and each field is seen once.
			for (Type t = _Type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Write and read both use this filter, so a field of an unsupported type is
					// neither saved nor expected.
					if (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType) && Supported(f.FieldType))
						yield return f;
				}
			}
		}

		private static bool Supported(Type _Type)
		{
			// Other structs, decimal, pointer-sized integers, arrays other than byte[] and
			// collections are left out. A class must have a public parameterless constructor.
			return _Type.IsPrimitive && _Type != typeof(IntPtr) && _Type != typeof(UIntPtr) || _Type.IsEnum ||
				_Type == typeof(string) || _Type == typeof(byte[]) || _Type == typeof(DateTime) ||
				_Type == typeof(TimeSpan) || (_Type.IsClass && !_Type.IsArray && !typeof(IEnumerable).IsAssignableFrom(_Type) &&
				_Type.GetConstructor(Type.EmptyTypes) != null);
		}

		private static void WriteObject(BinaryWriter w, object o)
		{
			// The runtime type is recorded, so a derived object is read back as that type where it
			// can be found.
			w.Write(o.GetType().FullName);
			List<FieldInfo> fields = new List<FieldInfo>(Fields(o.GetType()));
			w.Write(fields.Count);
			foreach (FieldInfo f in fields)
			{
				// Keyed by declaring type and name, so same-named fields of a base and a derived
				// class stay distinct.
				w.Write(f.DeclaringType.FullName + "." + f.Name);
				WriteValue(w, f.GetValue(o));
			}
		}

		private static void WriteValue(BinaryWriter w, object v)
		{
			if (v == null) { w.Write((byte)Tag.Null); return; }
			Type t = v.GetType();
			// Enums come before the type code, which would give their underlying type. All enums
			// are stored as Int64.
			if (t.IsEnum) { w.Write((byte)Tag.Enum); w.Write(Convert.ToInt64(v)); return; }
			switch (Type.GetTypeCode(t))
			{
				case TypeCode.Boolean: w.Write((byte)Tag.Bool); w.Write((bool)v); return;
				case TypeCode.Byte: w.Write((byte)Tag.Byte); w.Write((byte)v); return;
				case TypeCode.SByte: w.Write((byte)Tag.SByte); w.Write((sbyte)v); return;
				case TypeCode.Int16: w.Write((byte)Tag.Int16); w.Write((short)v); return;
				case TypeCode.UInt16: w.Write((byte)Tag.UInt16); w.Write((ushort)v); return;
				case TypeCode.Int32: w.Write((byte)Tag.Int32); w.Write((int)v); return;
				case TypeCode.UInt32: w.Write((byte)Tag.UInt32); w.Write((uint)v); return;
				case TypeCode.Int64: w.Write((byte)Tag.Int64); w.Write((long)v); return;
				case TypeCode.UInt64: w.Write((byte)Tag.UInt64); w.Write((ulong)v); return;
				case TypeCode.Double: w.Write((byte)Tag.Double); w.Write((double)v); return;
				case TypeCode.Single: w.Write((byte)Tag.Single); w.Write((float)v); return;
				case TypeCode.Char: w.Write((byte)Tag.Char); w.Write((char)v); return;
				case TypeCode.String: w.Write((byte)Tag.String); w.Write((string)v); return;
				// ToBinary keeps the DateTime's Kind.
				case TypeCode.DateTime: w.Write((byte)Tag.DateTime); w.Write(((DateTime)v).ToBinary()); return;
			}
			// TimeSpan and byte[] have no own type code, so they are handled after the switch;
			// byte[] is prefixed by its length.
			if (v is byte[]) { byte[] b = (byte[])v; w.Write((byte)Tag.Bytes); w.Write(b.Length); w.Write(b); return; }
			if (v is TimeSpan) { w.Write((byte)Tag.TimeSpan); w.Write(((TimeSpan)v).Ticks); return; }
			w.Write((byte)Tag.Object);
			WriteObject(w, v);
		}

		private static void ReadFields(BinaryReader r, object _Target, bool _SkipUnknownFields)
		{
			Dictionary<string, FieldInfo> fields = new Dictionary<string, FieldInfo>();
			// A null target, a nested object of unknown type, still has its fields read, keeping
			// the reader in step.
			if (_Target != null)
				foreach (FieldInfo f in Fields(_Target.GetType()))
					fields[f.DeclaringType.FullName + "." + f.Name] = f;

			int count = r.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string name = r.ReadString();
				FieldInfo f;
				bool known = fields.TryGetValue(name, out f);
				if (!known && !_SkipUnknownFields)
					throw new InvalidDataException("Unknown field " + name);
				// The value is read even for a skipped field, since its bytes must be consumed.
				object v = ReadValue(r, known ? f.FieldType : null, _SkipUnknownFields);
				if (known)
					f.SetValue(_Target, f.FieldType.IsEnum && v != null ? Enum.ToObject(f.FieldType, v) : v);
			}
		}

		private static object ReadValue(BinaryReader r, Type _Type, bool _SkipUnknownFields)
		{
			switch ((Tag)r.ReadByte())
			{
				case Tag.Null: return null;
				case Tag.Bool: return r.ReadBoolean();
				case Tag.Byte: return r.ReadByte();
				case Tag.SByte: return r.ReadSByte();
				case Tag.Int16: return r.ReadInt16();
				case Tag.UInt16: return r.ReadUInt16();
				case Tag.Int32: return r.ReadInt32();
				case Tag.UInt32: return r.ReadUInt32();
				case Tag.Int64: return r.ReadInt64();
				case Tag.UInt64: return r.ReadUInt64();
				case Tag.Double: return r.ReadDouble();
				case Tag.Single: return r.ReadSingle();
				case Tag.Char: return r.ReadChar();
				case Tag.String: return r.ReadString();
				case Tag.DateTime: return DateTime.FromBinary(r.ReadInt64());
				case Tag.TimeSpan: return new TimeSpan(r.ReadInt64());
				case Tag.Enum: return r.ReadInt64();
				case Tag.Bytes: return r.ReadBytes(r.ReadInt32());
				case Tag.Object:
					string typeName = r.ReadString();
					// Same name: the declared type. Else the name is looked up in the declared
					// type's assembly, falling back to the declared type. A skipped field has no
					// type, so nothing is created.
					Type t = _Type == null ? null : (_Type.FullName == typeName ? _Type : _Type.Assembly.GetType(typeName) ?? _Type);
					object o = t == null ? null : Activator.CreateInstance(t, true);
					// With no object every field of it must be skipped, whatever the caller asked.
					ReadFields(r, o, _SkipUnknownFields || o == null);
					return o;
			}
			throw new InvalidDataException("Bad value tag");
		}
	}
}
