/*
 * Holds one value of a fixed set of types together with a type tag, so it can be written to and
 * read back from a binary stream. Values come from the implicit conversions, which set the tag for
 * the source type. Serialize writes the tag as one byte and then the payload. Deserialize reads
 * the tag and then reads the payload in the same order. Vectors, quaternions and colours are
 * stored as consecutive floats, one per component.
 */
using System.IO;
using UnityEngine;

public class SerializableValue : ISerializable
{
	#region field types

	/// <summary>
	/// The byte value of each member is the tag written to the stream, counted in declaration order
	/// from Float = 0, so reordering members changes how existing data is read.
	/// </summary>
	private enum Types : byte
	{
		Float,
		String,
		Int32,
		Double,
		UInt32,
		Vector3,
		Vector2,
		Quaternion,
		Color,
		Boolean,
		Byte
	}
	#endregion

	#region constructors

	/// <summary>
	/// Private, so the implicit operators are the only way to pair a value with a tag, which keeps
	/// Type and Value in agreement.
	/// </summary>
	private SerializableValue(object value, Types type)
	{
		Type = type;
		Value = value;
	}

	/// <summary>
	/// Reads the tag and payload from the reader's current position.
	/// </summary>
	public SerializableValue(BinaryReader reader)
	{
		Deserialize(reader);
	}
	#endregion

	#region fields

	private Types Type;

	/// <summary>
	/// Serialize unboxes Value with the cast that matches Type, so assigning a value of another
	/// type here makes Serialize throw InvalidCastException.
	/// </summary>
	public object Value;
	#endregion

	#region serialization

	public void Serialize(BinaryWriter writer)
	{
		writer.Write((byte)Type);
		switch (Type)
		{
			case Types.Float:
				writer.Write((float)Value);
				break;
			// BinaryWriter stores a length-prefixed string and throws ArgumentNullException if the
			// string is null.
			case Types.String:
				writer.Write((string)Value);
				break;
			case Types.Int32:
				writer.Write((int)Value);
				break;
			case Types.UInt32:
				writer.Write((uint)Value);
				break;
			case Types.Double:
				writer.Write((double)Value);
				break;
			case Types.Vector2:
				Vector2 v2 = (Vector2)Value;
				writer.Write(v2.x);
				writer.Write(v2.y);
				break;
			case Types.Vector3:
				Vector3 v3 = (Vector3)Value;
				writer.Write(v3.x);
				writer.Write(v3.y);
				writer.Write(v3.z);
				break;
			case Types.Quaternion:
				Quaternion q = (Quaternion)Value;
				// The order is w, x, y, z, which Deserialize reads back in the same sequence.
				writer.Write(q.w);
				writer.Write(q.x);
				writer.Write(q.y);
				writer.Write(q.z);
				break;
			case Types.Color:
				Color c = (Color)Value;
				writer.Write(c.r);
				writer.Write(c.g);
				writer.Write(c.b);
				writer.Write(c.a);
				break;
			case Types.Boolean:
				writer.Write((bool)Value);
				break;
			case Types.Byte:
				writer.Write((byte)Value);
				break;
		}
	}

	public void Deserialize(BinaryReader reader)
	{
		// A tag that matches no case reads no payload and leaves Value unchanged.
		Type = (Types)reader.ReadByte();
		switch (Type)
		{
			case Types.Float:
				Value = reader.ReadSingle();
				break;
			case Types.String:
				Value = reader.ReadString();
				break;
			case Types.Int32:
				Value = reader.ReadInt32();
				break;
			case Types.UInt32:
				Value = reader.ReadUInt32();
				break;
			case Types.Double:
				Value = reader.ReadDouble();
				break;
			case Types.Vector2:
				Value = new Vector2()
				{
					x = reader.ReadSingle(),
					y = reader.ReadSingle()
				};
				break;
			case Types.Vector3:
				Value = new Vector3()
				{
					x = reader.ReadSingle(),
					y = reader.ReadSingle(),
					z = reader.ReadSingle()
				};
				break;
			case Types.Quaternion:
				Value = new Quaternion()
				{
					w = reader.ReadSingle(),
					x = reader.ReadSingle(),
					y = reader.ReadSingle(),
					z = reader.ReadSingle()
				};
				break;
			case Types.Color:
				Value = new Color()
				{
					r = reader.ReadSingle(),
					g = reader.ReadSingle(),
					b = reader.ReadSingle(),
					a = reader.ReadSingle()
				};
				break;
			case Types.Boolean:
				Value = reader.ReadBoolean();
				break;
			case Types.Byte:
				Value = reader.ReadByte();
				break;
		}
	}
	#endregion

	#region converters

	public static implicit operator SerializableValue(string value)
	{
		return new SerializableValue(value, Types.String);
	}

	/// <summary>
	/// With overload resolution, 5 converts through the int operator and 5f through the float one,
	/// so the literal's type decides which tag is stored.
	/// </summary>
	public static implicit operator SerializableValue(float value)
	{
		return new SerializableValue(value, Types.Float);
	}

	public static implicit operator SerializableValue(int value)
	{
		return new SerializableValue(value, Types.Int32);
	}

	public static implicit operator SerializableValue(uint value)
	{
		return new SerializableValue(value, Types.UInt32);
	}

	public static implicit operator SerializableValue(double value)
	{
		return new SerializableValue(value, Types.Double);
	}

	public static implicit operator SerializableValue(Vector2 value)
	{
		return new SerializableValue(value, Types.Vector2);
	}

	public static implicit operator SerializableValue(Vector3 value)
	{
		return new SerializableValue(value, Types.Vector3);
	}

	public static implicit operator SerializableValue(Quaternion value)
	{
		return new SerializableValue(value, Types.Quaternion);
	}

	public static implicit operator SerializableValue(Color value)
	{
		return new SerializableValue(value, Types.Color);
	}

	public static implicit operator SerializableValue(bool value)
	{
		return new SerializableValue(value, Types.Boolean);
	}

	public static implicit operator SerializableValue(byte value)
	{
		return new SerializableValue(value, Types.Byte);
	}
	#endregion
}
