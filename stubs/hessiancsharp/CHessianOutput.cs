// Part of the hessiancsharp stand-in: writes calls and replies in Hessian 1.0 binary, written from
// the Hessian 1.0 specification. An object is a map typed with its .NET type name whose keys are
// the names of its instance fields, inherited ones included; arrays and lists are typed lists;
// a map or list already written is written again as a reference to it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace hessiancsharp.io
{
	internal class CHessianOutput
	{
		private const int CHUNK = 0x8000;
		private static readonly DateTime m_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		private readonly Stream m_Stream;
		private readonly Dictionary<object, int> m_Refs = new Dictionary<object, int>(new RefComparer());
		private int m_RefCount;

		public CHessianOutput(Stream _Stream)
		{
			m_Stream = _Stream;
		}

		/// <summary>
		/// c x01 x00 m b16 b8 method arg* z
		/// </summary>
		public void WriteCall(string _Method, object[] _Args)
		{
			m_Stream.Write(new byte[] { (byte)'c', 1, 0 }, 0, 3);
			WriteHead('m', _Method.Length);
			WriteUtf8(_Method);
			foreach (object arg in _Args)
			{
				WriteObject(arg);
			}
			m_Stream.WriteByte((byte)'z');
		}

		/// <summary>
		/// r x01 x00 value z
		/// </summary>
		public void WriteReply(object _Value)
		{
			m_Stream.Write(new byte[] { (byte)'r', 1, 0 }, 0, 3);
			WriteObject(_Value);
			m_Stream.WriteByte((byte)'z');
		}

		/// <summary>
		/// r x01 x00 f (S code) (S message) z
		/// </summary>
		public void WriteFault(string _Code, string _Message)
		{
			m_Stream.Write(new byte[] { (byte)'r', 1, 0, (byte)'f' }, 0, 4);
			WriteObject("code");
			WriteObject(_Code);
			WriteObject("message");
			WriteObject(_Message);
			m_Stream.WriteByte((byte)'z');
		}

		public void WriteObject(object _Obj)
		{
			if (_Obj == null)
			{
				m_Stream.WriteByte((byte)'N');
				return;
			}
			Type type = _Obj.GetType();
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean:
					m_Stream.WriteByte((byte)((bool)_Obj ? 'T' : 'F'));
					return;
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
					m_Stream.WriteByte((byte)'I');
					WriteBigEndian(Convert.ToInt32(_Obj), 4);
					return;
				case TypeCode.UInt32:
				case TypeCode.Int64:
					WriteLong('L', Convert.ToInt64(_Obj));
					return;
				case TypeCode.UInt64:
					WriteLong('L', unchecked((long)Convert.ToUInt64(_Obj)));
					return;
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					WriteLong('D', BitConverter.DoubleToInt64Bits(Convert.ToDouble(_Obj)));
					return;
				case TypeCode.Char:
				case TypeCode.String:
					WriteString(Convert.ToString(_Obj));
					return;
				case TypeCode.DateTime:
					WriteLong('d', (long)(((DateTime)_Obj).ToUniversalTime() - m_Epoch).TotalMilliseconds);
					return;
			}
			byte[] bytes = _Obj as byte[];
			if (bytes != null)
			{
				WriteBytes(bytes);
				return;
			}
			int refIdx;
			if (m_Refs.TryGetValue(_Obj, out refIdx))
			{
				m_Stream.WriteByte((byte)'R');
				WriteBigEndian(refIdx, 4);
				return;
			}
			if (!type.IsValueType)
			{
				m_Refs[_Obj] = m_RefCount;
			}
			m_RefCount++;
			if (_Obj is IList)
			{
				IList list = (IList)_Obj;
				m_Stream.WriteByte((byte)'V');
				WriteType(type);
				m_Stream.WriteByte((byte)'l');
				WriteBigEndian(list.Count, 4);
				foreach (object item in list)
				{
					WriteObject(item);
				}
			}
			else if (_Obj is IDictionary)
			{
				m_Stream.WriteByte((byte)'M');
				WriteType(type);
				foreach (DictionaryEntry entry in (IDictionary)_Obj)
				{
					WriteObject(entry.Key);
					WriteObject(entry.Value);
				}
			}
			else
			{
				m_Stream.WriteByte((byte)'M');
				WriteType(type);
				for (Type t = type; t != null; t = t.BaseType)
				{
					foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						WriteString(field.Name);
						WriteObject(field.GetValue(_Obj));
					}
				}
			}
			m_Stream.WriteByte((byte)'z');
		}

		private void WriteType(Type _Type)
		{
			WriteHead('t', _Type.FullName.Length);
			WriteUtf8(_Type.FullName);
		}

		/// <summary>
		/// S b16 b8 utf-8 (the length counts chars), in s chunks when longer than CHUNK.
		/// </summary>
		private void WriteString(string _Str)
		{
			for (int pos = 0; ; )
			{
				int len = Math.Min(_Str.Length - pos, CHUNK);
				if ((pos + len < _Str.Length) && char.IsHighSurrogate(_Str[pos + len - 1]))
				{
					len--;
				}
				bool last = (pos + len == _Str.Length);
				WriteHead(last ? 'S' : 's', len);
				WriteUtf8(_Str.Substring(pos, len));
				pos += len;
				if (last)
				{
					return;
				}
			}
		}

		/// <summary>
		/// B b16 b8 bytes, in b chunks when longer than CHUNK.
		/// </summary>
		private void WriteBytes(byte[] _Bytes)
		{
			for (int pos = 0; ; )
			{
				int len = Math.Min(_Bytes.Length - pos, CHUNK);
				bool last = (pos + len == _Bytes.Length);
				WriteHead(last ? 'B' : 'b', len);
				m_Stream.Write(_Bytes, pos, len);
				pos += len;
				if (last)
				{
					return;
				}
			}
		}

		private void WriteUtf8(string _Str)
		{
			byte[] data = Encoding.UTF8.GetBytes(_Str);
			m_Stream.Write(data, 0, data.Length);
		}

		private void WriteHead(char _Tag, int _Length)
		{
			m_Stream.WriteByte((byte)_Tag);
			WriteBigEndian(_Length, 2);
		}

		private void WriteLong(char _Tag, long _Value)
		{
			m_Stream.WriteByte((byte)_Tag);
			WriteBigEndian(_Value, 8);
		}

		private void WriteBigEndian(long _Value, int _Bytes)
		{
			for (int shift = (_Bytes - 1) * 8; shift >= 0; shift -= 8)
			{
				m_Stream.WriteByte((byte)(_Value >> shift));
			}
		}

		/// <summary>
		/// Compares by identity, so equal but distinct objects are each written in full.
		/// </summary>
		private class RefComparer : IEqualityComparer<object>
		{
			bool IEqualityComparer<object>.Equals(object _X, object _Y)
			{
				return ReferenceEquals(_X, _Y);
			}

			int IEqualityComparer<object>.GetHashCode(object _Obj)
			{
				return RuntimeHelpers.GetHashCode(_Obj);
			}
		}
	}
}
