using System;
using System.IO;
using System.Collections.Generic;
using Alpha;

// The game being played: its money, turns, fee, factions and disasters, the screen it stands on
// and what that screen keeps to be restored (StateValues). Saved whole to the "session" file.
public class GameSession : ISerializable
{
	#region [Enum]

	public enum States
	{
		MainMenu,
		Audience,
		BrokersBoard,
		Report,
		Result,
		War,
		WarVictory,
		Passion,
		Cataclysm
	}

	#endregion

	#region [Static]

	public const string FILE_NAME = "session";

	public static GameSession Current;

	#endregion

	#region [Privates]

	private int _money;
	private int _turns;
	private int _fee;
	private States _state;

	private Factions _factions;
	private Disasters _disasters;

	#endregion

	#region [Public vars]

	public int MoneySpend;
	public Faction LastAudienceFaction;
	public bool SecurityBought;
	public bool Defeated;
	public bool NeedToCheckEvents;
	public List<int> RemovedQuestions = new List<int>();
	public List<string> Marks = new List<string>();
	public Dictionary<string, SerializableValue> StateValues = new Dictionary<string, SerializableValue>();

	#endregion

	#region [Constructor]

	public GameSession()
	{
		_money = GameConst.STARTING_MONEY;
		_fee = GameConst.DEFAULT_FEE;
		_turns = 0;
		_state = States.MainMenu;
		_disasters = new Disasters();
	}

	#endregion

	#region [Properties]

	public int Money
	{
		get { return _money; }
		set
		{
			if (_money == value)
				return;
			_money = value;
			Events.Instance.Raise(new MoneyChangedEvent(_money));
		}
	}

	public int Turns
	{
		get { return _turns; }
		set
		{
			if (_turns == value)
				return;
			_turns = value;
			Events.Instance.Raise(new TurnsChangedEvent(_turns));
		}
	}

	public int Fee
	{
		get { return _fee; }
		set
		{
			if (_fee == value)
				return;
			_fee = value;
			Events.Instance.Raise(new FeeChangedEvent(_fee));
		}
	}

	// Entering a state drops the values kept for the previous one.
	public States State
	{
		get { return _state; }
		set
		{
			_state = value;
			StateValues.Clear();
		}
	}

	// Made on first use: a Faction reads GameSession.Current while it is built, so this session must be Current by then.
	public Factions Factions
	{
		get
		{
			if (_factions == null)
				_factions = new Factions();
			return _factions;
		}
	}

	public Disasters Disasters
	{
		get { return _disasters; }
	}

	#endregion

	#region [Public members]

	public void AddValue(string key, SerializableValue value)
	{
		StateValues[key] = value;
	}

	// Seconds left of the coins bundle sale; 0 when there is none.
	public float GetCoinsBundleSaleTime()
	{
		Player player = Player.RealPlayer;
		float left = (float)(player.CoinsBundleOfferTimeStamp - player.SafeUtcNow.ToLocalTime()).TotalSeconds;
		return left > 0 && left <= GameConst.COINS_BUNDLE_SALE_TIME ? left : 0;
	}

	public void ResetCoinsBundleSaleTime()
	{
		Player.RealPlayer.CoinsBundleOfferTimeStamp = Player.RealPlayer.SafeUtcNow.ToLocalTime();
	}

	// The screen on top of the Gameplay scene keeps what it needs in StateValues first.
	public void Save()
	{
		if (Gameplay.Instance != null)
		{
			IGameState screen = Gameplay.Instance.RootControl as IGameState;
			if (screen != null)
				screen.SaveState(this);
		}
		Storage.Save(this, FILE_NAME);
	}

	// Must be called on GameSession.Current (factions and disasters read it while loading).
	public bool Load()
	{
		return Storage.Load(this, FILE_NAME);
	}

	#endregion

	#region [ISerializable]

	public void Serialize(BinaryWriter writer)
	{
		writer.Write(_turns);
		writer.Write(_money);
		writer.Write(_fee);
		writer.Write(MoneySpend);
		writer.Write((int)_state);
		Disasters.Serialize(writer);
		Factions.Serialize(writer);
		writer.Write(LastAudienceFaction == null ? -1 : LastAudienceFaction.Id);
		writer.Write(SecurityBought);
		writer.Write(Defeated);
		writer.Write(NeedToCheckEvents);

		writer.Write(RemovedQuestions.Count);
		for (int i = 0; i < RemovedQuestions.Count; i++)
			writer.Write(RemovedQuestions[i]);

		writer.Write(Marks.Count);
		for (int i = 0; i < Marks.Count; i++)
			writer.Write(Marks[i]);

		writer.Write(StateValues.Count);
		foreach (KeyValuePair<string, SerializableValue> pair in StateValues)
		{
			writer.Write(pair.Key);
			writer.Write(pair.Value != null);
			if (pair.Value != null)
				pair.Value.Serialize(writer);
		}
	}

	public void Deserialize(BinaryReader reader)
	{
		_turns = reader.ReadInt32();
		_money = reader.ReadInt32();
		_fee = reader.ReadInt32();
		MoneySpend = reader.ReadInt32();
		_state = (States)reader.ReadInt32();
		Disasters.Deserialize(reader);
		Factions.Deserialize(reader);
		int lastAudience = reader.ReadInt32();
		LastAudienceFaction = lastAudience < 0 ? null : Factions[lastAudience];
		SecurityBought = reader.ReadBoolean();
		Defeated = reader.ReadBoolean();
		NeedToCheckEvents = reader.ReadBoolean();

		RemovedQuestions = new List<int>();
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
			RemovedQuestions.Add(reader.ReadInt32());

		Marks = new List<string>();
		count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
			Marks.Add(reader.ReadString());

		StateValues = new Dictionary<string, SerializableValue>();
		count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			string key = reader.ReadString();
			StateValues[key] = reader.ReadBoolean() ? new SerializableValue(reader) : null;
		}
	}

	#endregion
}
