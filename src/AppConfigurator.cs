/*
 * Supplies the game's remote app configuration: it registers GameConfig as a service, reads the
 * bundled default from the "appconf" resource, and keeps the last config as a JSON string in local
 * storage under "appconfig".
 */
using UnityEngine;
using System.IO;
using uxLib.AppConfigurator;
using Alpha;

public class AppConfigurator : uxLib.AppConfigurator.AppConfigurator
{
	static AppConfigurator _instance;
	/// <summary>
	/// Reuses an instance already in the scene, otherwise creates a GameObject carrying one.
	/// </summary>
	public static new AppConfigurator Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType<AppConfigurator>();
				if(_instance == null)
					_instance = new GameObject("AppConfigurator").AddComponent<AppConfigurator>();
			}
			return _instance;
		}
	}

	public override string Url
	{
		get { return "http://appconfdata.example/dictator1-ns"; }
	}

	protected override void RegisterServices()
	{
		AddService(new GameConfig());
	}

	protected override AppConfig LoadDefaultConfig()
	{
		TextAsset file = Resources.Load<TextAsset>("appconf");
		return new AppConfig(file.text);
	}

	protected override AppConfig LoadConfig()
	{
		ConfigFile configFile = new ConfigFile();
		Storage.Load(configFile, "appconfig");

		// When no JSON was read, null is returned rather than an empty config.
		if(configFile.Json != null)
			return new AppConfig(configFile.Json);

		return null;
	}

	protected override void SaveConfig(AppConfig config)
	{
		Storage.Save(new ConfigFile { Json = config.ToJson().ToJsonString() }, "appconfig");
	}

	/// <summary>
	/// Holds the config as one length-prefixed string, so Serialize and Deserialize must stay
	/// symmetric.
	/// </summary>
	class ConfigFile:Alpha.ISerializable
	{
		public string Json;

		public void Deserialize(BinaryReader reader)
		{
			Json = reader.ReadString();
		}

		public void Serialize(BinaryWriter writer)
		{
			writer.Write(Json);
		}
	}
}
