/*
 * Keeps a tree of named, typed values in memory and writes it to or reads it from a binary stream.
 * Each DataTreeNode maps keys to entries that pair a type tag with a boxed value or a child node.
 * Public accessors take a path split on dots or slashes. They walk or create a child node for
 * every segment but the last, then read or write the last segment in the node reached.
 * SaveToStream and LoadFromStream recurse through child nodes, and DataTree puts a version number
 * in front.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class DataTreeNode {
	/// <summary>
	/// Each tag is written as one byte, so the numeric order of these members is the stream format;
	/// inserting or reordering members changes how saved data is read.
	/// </summary>
	protected enum DataTypes : byte {
		Node = 0,
		Boolean,
		Char,
		Byte,
		Int32,
		UInt32,
		Int64,
		UInt64,
		Float,
		String,
		Null
	};
	
	/// <summary>
	/// Fields are mutable so SetValue and GetNodeInstance can retype and replace an entry in place.
	/// </summary>
	protected class DataEntry {
		public DataTypes	DataType;
		public object		DataObject;
		
		public DataEntry(DataTypes dtype, object value) {
			DataType = dtype;
			DataObject = value;
		}
	};
	
	protected Dictionary<string, DataEntry> _entries = new Dictionary<string, DataEntry>();
	
	
	/// <summary>
	/// Returns false only when the key is absent and create is false. With create true, an existing
	/// entry of any type is overwritten, type included. With create false, a type mismatch throws:
	/// a key holding an Int32 and set by SetFloat(key, 1f, false) raises InvalidCastException.
	/// </summary>
	protected bool SetValue(string key, object value, DataTypes dtype, bool create) {
		DataEntry entry = null;
		_entries.TryGetValue(key, out entry);
		
		if(entry != null && entry.DataType != dtype && !create) {
			throw new InvalidCastException(string.Format("Invalid cast form '{0}' to '{1}' for '{2}'. (Overwriting is disabled)", dtype, entry.DataType, key));
		}
		
		if(entry != null) {
			entry.DataType	= dtype;
			entry.DataObject= value;
		} else {
			if(!create) {
				return false;
			}
			
			entry = new DataEntry(dtype, value);
			_entries.Add(key, entry);
		}
		
		return true;
	}
	/// <summary>
	/// A missing key yields defaultValue, but a key stored under another tag throws rather than
	/// converting. The cast to T depends on each public getter pairing its tag with the matching
	/// CLR type.
	/// </summary>
	protected T GetValue<T>(string key, DataTypes dtype, T defaultValue) {
		DataEntry entry = null;
		_entries.TryGetValue(key, out entry);
		
		if(entry == null) {
			return defaultValue;
		}
		
		if(entry.DataType != dtype) {
			throw new InvalidCastException(string.Format("Invalid cast form '{0}' to '{1}' for '{2}'", entry.DataType, dtype, key));
		}
		
		return (T)entry.DataObject;
	}
	
	/// <summary>
	/// A missing key gives a new node if create is set, otherwise null. A non-node entry is
	/// replaced by a new node if create is set. Otherwise it gives null with a log message when
	/// returnNullIfError is set, or throws.
	/// </summary>
	protected DataTreeNode GetNodeInstance(string key, bool create, bool returnNullIfError) {
		DataEntry entry = null;
		_entries.TryGetValue(key, out entry);
		
		if(entry == null) {
			if(create) {
				DataTreeNode node = new DataTreeNode();
				_entries.Add(key, new DataEntry(DataTypes.Node, node));
				return node;
			} 
			
			return null;
		} 
		
		if(entry.DataType == DataTypes.Node) {
			return (DataTreeNode)entry.DataObject;
		}
		
		if(create) {
			DataTreeNode node = new DataTreeNode();
			entry.DataType = DataTypes.Node;
			entry.DataObject = node;
			
			return node;
		}
		
		if(returnNullIfError) {
			Debug.Log(string.Format("Invalid cast form '{0}' to '{1}' for '{2}'", entry.DataType, DataTypes.Node, key));
			
			return null;
		}
		
		throw new InvalidCastException(string.Format("Invalid cast form '{0}' to '{1}' for '{2}'", entry.DataType, DataTypes.Node, key));
	}
	
	/// <summary>
	/// Walks the first count keys from this node. A null at any step stops the walk and is
	/// returned, so callers can tell a broken path from a found node.
	/// </summary>
	protected DataTreeNode GetNodeInstance(string[] keys, int count, bool create, bool returnNullIfError) {
		DataTreeNode node = this;
		
		for(int i = 0; i < count; ++ i) {
			node = node.GetNodeInstance(keys[i], create, returnNullIfError);
			
			if(node == null) {
				break;
			}
		}
		
		return node;
	}
	
	protected bool SetValueWithPath(string path, object value, DataTypes dtype, bool create) {
		// Both '.' and '/' separate segments, so "a.b/c" walks nodes a and b and stores key c in
		// b.
		string[] paths = path.Split(new char[]{'.', '/'});
		
		int count = paths.Length - 1;
		DataTreeNode node = GetNodeInstance(paths, count, create, false);
		
		if(node == null) {
			return false;
		}
		
		// With create false, the intermediate nodes must already exist, or this returns false.
		return node.SetValue(paths[count], value, dtype, create);
	}
	protected T GetValueWithPath<T>(string path, DataTypes dtype, T defaultValue) {
		string[] paths = path.Split(new char[]{'.', '/'});
		
		int count = paths.Length - 1;
		// Reads never create nodes and log instead of throwing on a non-node segment, so a bad
		// path falls back to defaultValue.
		DataTreeNode node = GetNodeInstance(paths, count, false, true);
		
		if(node == null) {
			return defaultValue;
		}
		
		return node.GetValue(paths[count], dtype, defaultValue);
	}
	
	public void SaveToStream(BinaryWriter stream) {
		// Each node is written as its entry count (Int32), then, per entry, a type byte, the key
		// as a length-prefixed string and the value. A Node value recurses with its own count.
		stream.Write(_entries.Count);
		
		foreach(KeyValuePair<string, DataEntry> entryPair in _entries) {
			DataTypes type = entryPair.Value.DataType;
			object obj = entryPair.Value.DataObject;
			if(obj == null) {
				// A null object, such as a null string or node, is written as the Null tag with no
				// payload.
				type = DataTypes.Null;
			}
			stream.Write((byte)type);
			stream.Write(entryPair.Key);
			
			switch(type) {
			case DataTypes.Node: // node
				(obj as DataTreeNode).SaveToStream(stream);
				break;
			case DataTypes.Boolean: // boolean
				stream.Write((bool)entryPair.Value.DataObject);
				break;
			case DataTypes.Byte: // byte
				stream.Write((byte)entryPair.Value.DataObject);
				break;
			case DataTypes.Char: // char
				stream.Write((char)entryPair.Value.DataObject);
				break;
			case DataTypes.Int32: // int
				stream.Write((int)entryPair.Value.DataObject);
				break;
			case DataTypes.UInt32: // uint
				stream.Write((uint)entryPair.Value.DataObject);
				break;
			case DataTypes.Int64: // long
				stream.Write((long)entryPair.Value.DataObject);
				break;
			case DataTypes.UInt64: // ulong
				stream.Write((ulong)entryPair.Value.DataObject);
				break;
			case DataTypes.Float: // float
				stream.Write((float)entryPair.Value.DataObject);
				break;
			case DataTypes.String: // string
				stream.Write((string)entryPair.Value.DataObject);
				break;
			case DataTypes.Null:
				break;
			default: 
				throw new NotSupportedException(string.Format("Type '{0}' is not supported", type));
			}
		}
	}
	
	public bool LoadFromStream(BinaryReader stream) {
		int size = stream.ReadInt32();
		for(int i = 0; i < size; ++ i) {
			if(stream.PeekChar() == -1) {
				Debug.LogError("Data corrupted");
				return false; // EOF
			}
			
			string key = null;
			object value = null;
			
			DataTypes type = (DataTypes)stream.ReadByte();
			key = stream.ReadString();
			
			switch(type) {
			case DataTypes.Node: // node
				DataTreeNode node = new DataTreeNode();
				// A failure inside a child aborts the whole load; entries already read stay in
				// place.
				if(!node.LoadFromStream(stream)) {
					return false;
				}
				value = node;
				break;
			case DataTypes.Boolean: // boolean
				value = stream.ReadBoolean();
				break;
			case DataTypes.Byte: // byte
				value = stream.ReadByte();
				break;
			case DataTypes.Char: // char
				value = stream.ReadChar();
				break;
			case DataTypes.Int32: // int
				value = stream.ReadInt32();
				break;
			case DataTypes.UInt32: // uint
				value = stream.ReadUInt32();
				break;
			case DataTypes.Int64: // long
				value = stream.ReadInt64();
				break;
			case DataTypes.UInt64: // ulong
				value = stream.ReadUInt64();
				break;
			case DataTypes.Float: // float
				value = stream.ReadSingle();
				break;
			case DataTypes.String: // string
				value = stream.ReadString();
				break;
			case DataTypes.Null:
				break;
			default: 
				throw new NotSupportedException(string.Format("Type '{0}' is not supported", type));
			}
			
			// Null-tagged entries and empty keys are dropped, so a saved null comes back as a
			// missing key. Indexer assignment lets a loaded key replace an existing one.
			if(!string.IsNullOrEmpty(key) && value != null) {
				_entries[key] = new DataEntry(type, value);
			}
		}
		
		return true;
	}
	
	public bool Remove(string key) {
		return _entries.Remove(key);
	}
	
	// Node
	public DataTreeNode GetNode(string path, bool create = false) {
		// Unlike the value accessors, every segment including the last names a node, so "a.b"
		// returns node b inside node a.
		string[] paths = path.Split(new char[]{'.', '/'});
		
		int count = paths.Length;
		DataTreeNode node = GetNodeInstance(paths, count, create, false);
		
		return node;
	}
	public bool SetNode(string key, DataTreeNode value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.Node, create);
	}
	
	// Boolean
	public bool GetBoolean(string key, bool defaultValue) {
		return GetValueWithPath(key, DataTypes.Boolean, defaultValue);
	}
	public bool SetBoolean(string key, bool value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.Boolean, create);
	}
	
	// Byte
	public byte GetByte(string key, byte defaultValue) {
		return GetValueWithPath(key, DataTypes.Byte, defaultValue);
	}
	public bool SetByte(string key, byte value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.Byte, create);
	}
	
	// Char
	public char GetChar(string key, char defaultValue) {
		return GetValueWithPath(key, DataTypes.Char, defaultValue);
	}
	public bool SetChar(string key, char value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.Char, create);
	}
	
	// Int32
	public int GetInt32(string key, int defaultValue) {
		return GetValueWithPath(key, DataTypes.Int32, defaultValue);
	}
	public bool SetInt32(string key, int value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.Int32, create);
	}
	
	// UInt32
	public uint GetUInt32(string key, uint defaultValue) {
		return GetValueWithPath(key, DataTypes.UInt32, defaultValue);
	}
	public bool SetUInt32(string key, uint value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.UInt32, create);
	}
	
	// Int64
	public long GetInt64(string key, long defaultValue) {
		return GetValueWithPath(key, DataTypes.Int64, defaultValue);
	}
	public bool SetInt64(string key, long value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.Int64, create);
	}
	
	// UInt64
	public ulong GetUInt64(string key, ulong defaultValue) {
		return GetValueWithPath(key, DataTypes.UInt64, defaultValue);
	}
	public bool SetUInt64(string key, ulong value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.UInt64, create);
	}
	
	// Float
	public float GetFloat(string key, float defaultValue) {
		return GetValueWithPath(key, DataTypes.Float, defaultValue);
	}
	public bool SetFloat(string key, float value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.Float, create);
	}
	
	// String
	public string GetString(string key, string defaultValue) {
		return GetValueWithPath(key, DataTypes.String, defaultValue);
	}
	public bool SetString(string key, string value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.String, create);
	}
}

public class DataTree : DataTreeNode, ISerializable {
	public void Serialize(BinaryWriter writer) {
		// Version 1 goes before the node data, and Deserialize reads it first.
		writer.Write(1); // version of saving
		SaveToStream(writer);
	}
	
	public void Deserialize(BinaryReader reader) {
		int version = reader.ReadInt32();
		
		// Versions below 1 leave the tree unchanged; any version of 1 or above is read with the
		// current layout.
		if(version < 1) {
			// Invalid version
			return;
		} else {
			LoadFromStream(reader);
		}
	}
}
