// Game files name this interface bare, outside namespace Alpha and without importing it;
// the alias lets both `ISerializable` and `Alpha.ISerializable` name the one interface.
global using ISerializable = Alpha.ISerializable;

using System.IO;

namespace Alpha
{
	/// <summary>
	/// An object that writes itself to, and reads itself back from, a binary stream (see Storage).
	/// </summary>
	public interface ISerializable
	{
		void Serialize(BinaryWriter writer);
		void Deserialize(BinaryReader reader);
	}
}
