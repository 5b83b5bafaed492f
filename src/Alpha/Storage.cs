using System.IO;
using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Saves and loads ISerializable objects to and from files under Application.persistentDataPath.
	/// </summary>
	public static class Storage
	{
		static string GetPath(string fileName)
		{
			return Path.Combine(Application.persistentDataPath, fileName);
		}

		public static void Save(ISerializable obj, string fileName)
		{
			string path = GetPath(fileName);
			using (FileStream stream = File.Create(path))
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				obj.Serialize(writer);
			}
		}

		/// <summary>
		/// Reads the object from its file; false when there is no such file (the object is left as it is).
		/// </summary>
		public static bool Load(ISerializable obj, string fileName)
		{
			string path = GetPath(fileName);
			if (!File.Exists(path))
				return false;

			using (FileStream stream = File.OpenRead(path))
			using (BinaryReader reader = new BinaryReader(stream))
			{
				obj.Deserialize(reader);
			}
			return true;
		}
	}
}
