/*
 * Keeps one player's saved state (currency, settings, statistics, tutorial flags and timestamps)
 * as keyed values in a single DataTree, and writes that tree to storage through a dirty flag.
 * Properties either read and write the tree directly on each access, or load once into a private
 * field that holds a sentinel (-1, null or DateTime.MinValue) until first read. Setters write the
 * tree and set the shared dirty flag, and SaveToFile writes only when that flag is set. Only the
 * instance held by RealPlayer can load or save, and LoadFromFile must run before SaveToFile writes
 * anything. Some setters also raise events or advance achievement progress.
 */
using System;
using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Any number of instances can be built, but only the one referenced by RealPlayer reaches
	/// storage; other instances keep their values in memory.
	/// </summary>
	public class Player
	{
		#region Construction
		/// <summary>
		/// The -1 and MinValue values replace the field initializers and act as "not read yet"
		/// markers, so the first get of Consul, StarCoins, SafeUtcNow, NextQuestTime or
		/// BrokerLastUse reads from the tree. The tree starts empty, so reads made before
		/// LoadFromFile get their defaults.
		/// </summary>
		public Player()
		{
			_consul = -1;
			_starCoins = -1;
			_safeUtcNow = DateTime.MinValue;
			_nextQuestTime = DateTime.MinValue;
			_brokerLastUse = DateTime.MinValue;
			_dataRoot = new DataTree();
		}
		#endregion

		#region Mebers
		/// <summary>
		/// Both SaveToFile and LoadFromFile pass this constant to Storage as the save name.
		/// </summary>
		public const string FILE_NAME = "player";

		/// <summary>
		/// Every persisted property reads and writes under dotted string keys in this tree.
		/// </summary>
		private DataTree _dataRoot = null;
		
		/// <summary>
		/// Stays false until LoadFromFile runs, and SaveToFile does nothing while it is false, so a
		/// tree that was never loaded cannot overwrite the stored save.
		/// </summary>
		private bool _isLoaded = false;
		
		/// <summary>
		/// Shared by all setters; SaveToFile and LoadFromFile are the only places that clear it.
		/// </summary>
		protected bool dirty = false;
		
		/// <summary>
		/// The constructor sets -1 as a "not loaded" marker. Because of that, a stored or assigned
		/// value of -1 makes the next get read the tree again.
		/// </summary>
		private int _consul = 0;
		
		private int _starCoins = 0;

		/// <summary>
		/// Plain field with no key in the tree, so it is lost between runs.
		/// </summary>
		public bool IsActiveConsul = false;

		/// <summary>
		/// The latest time SafeUtcNow has returned. It never moves backwards while this instance
		/// lives.
		/// </summary>
		private DateTime _safeUtcNow;
		
		/// <summary>
		/// Once FirstLaunch sets this to true, nothing in this class sets it back to false.
		/// </summary>
		private bool _firstLaunch = false;
		
		private DateTime _nextQuestTime;
		
		private string _fbAccessToken = null;
		
		private bool? _simpleGraphic = null;
		
		private string _language = null;
		
		private DateTime _brokerLastUse;
		#endregion

		#region Properties
		private static Player _instance = null;
		/// <summary>
		/// Creates the instance on first access. The setter can replace it, and after that the old
		/// instance fails IsRealPlayer and can no longer save or load.
		/// </summary>
		public static Player RealPlayer
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Player();
				}
				
				return _instance;
			}
			
			set
			{
				_instance = value;
			}
		}
		
		/// <summary>
		/// Compares references, not contents, so a copy with the same data still returns false.
		/// </summary>
		public bool IsRealPlayer
		{
			get
			{
				return ReferenceEquals(this, _instance);
			}
		}
		
		public DataTreeNode DataRoot
		{
			get
			{
				return _dataRoot;
			}
		}
		#endregion

		#region Serialization
		/// <summary>
		/// Returns early for non-singleton instances, before any load, and when nothing changed
		/// unless force is true; force skips only the dirty check. On success the flag is cleared,
		/// so a second call with no new changes writes nothing.
		/// </summary>
		public void SaveToFile(string filename = null, bool force = false)
		{
			if (!IsRealPlayer)
				return;

			if (!_isLoaded)
				return;
			
			if (!dirty && !force)
				return;
			
			// Quest progress is saved before the tree is written. If the quest manager writes into
			// this tree, those changes go into the same save.
			QuestManager.Instance.SaveProgress();
			Storage.Save(_dataRoot, FILE_NAME);
			dirty = false;
		}

		/// <summary>
		/// Loads into the existing tree object, so DataRoot references held by callers stay valid.
		/// Fields already cached by earlier gets are not refreshed, which means loading must happen
		/// before those properties are first read.
		/// </summary>
		public void LoadFromFile(string filename = null)
		{
			if (!IsRealPlayer)
				return;
			
			Storage.Load(_dataRoot, FILE_NAME);
			_isLoaded = true;
			dirty = false;
		}
		#endregion
		
		#region UTCNow
		/// <summary>
		/// A clock that never runs backwards. Each get compares machine time with the last returned
		/// time, stores the later of the two, and returns it. A forward move also updates the saved
		/// key and marks the player dirty, so reading this property alone creates pending changes.
		/// </summary>
		public DateTime SafeUtcNow
		{
			get
			{
				// On first use it seeds from the saved last time. With no saved value it uses the
				// current machine time.
				if (_safeUtcNow == DateTime.MinValue)
					_safeUtcNow = new DateTime(DataRoot.GetInt64("Player.LastDateTime", DateTime.UtcNow.Ticks), DateTimeKind.Utc);
				
				DateTime candidate = DateTime.UtcNow;
				
				// Compare this with machine time
				if (candidate >= _safeUtcNow)
				{
					// Example: if the saved time is 10:00 UTC and the device clock is set back to
					// 09:30, the check fails and 10:00 is returned until the clock passes it
					// again.
					_safeUtcNow = candidate;
					DataRoot.SetInt64("Player.LastDateTime", _safeUtcNow.Ticks, true);
					dirty = true;
				}
				
				return _safeUtcNow;
			}
		}
		#endregion
		
		#region Consul
		/// <summary>
		/// Loaded lazily. The setter acts only on a real change, so assigning the current value
		/// raises no event and leaves dirty unchanged.
		/// </summary>
		public int Consul
		{
			get
			{
				if (_consul == -1)
				{
					// With no saved value, a new player starts with one more than
					// GameConst.STARTING_CONSUL.
					_consul = DataRoot.GetInt32("Player.Consul", GameConst.STARTING_CONSUL + 1);
				}
				
				return _consul;
			}
			
			set
			{
				dirty |= (_consul != value);
				
				if (_consul != value)
				{
					// The event is raised before the field and tree are updated. A handler that
					// reads Consul during the event still sees the old value, and the new one only
					// through the event argument.
					Events.Instance.Raise(new ConsulChangedEvent(value));
					_consul = value;
					DataRoot.SetInt32("Player.Consul", value, true);
				}
			}
		}
		#endregion
		
		#region Star Coins
		/// <summary>
		/// Works like Consul: loaded lazily, and a change raises CoinsChangedEvent before the field
		/// is updated, so handlers that read StarCoins still see the old amount.
		/// </summary>
		public int StarCoins
		{
			get
			{
				if (_starCoins == -1)
				{
					_starCoins = DataRoot.GetInt32("Player.Coins", GameConst.STARTING_COINS);
				}
				
				return _starCoins;
			}
			
			set
			{
				dirty |= (_starCoins != value);
				
				if (_starCoins != value)
				{
					Events.Instance.Raise(new CoinsChangedEvent(value));
					_starCoins = value;
					DataRoot.SetInt32("Player.Coins", value, true);
				}
			}
		}
		#endregion
		
		#region Game start
		/// <summary>
		/// True whenever NextQuestTime is still DateTime.MinValue, meaning no quest time was ever
		/// stored. After it has returned true once, it stays true for this instance even if a quest
		/// time is set later.
		/// </summary>
		public bool FirstLaunch
		{
			get
			{
				if (NextQuestTime == DateTime.MinValue) // if player has no quest inmind, set first launch to true
					_firstLaunch = true;
				
				return _firstLaunch;
			}
		}
		#endregion
		
		#region Quest time
		public DateTime NextQuestTime
		{
			get
			{
				if (_nextQuestTime == DateTime.MinValue)
				{
					// The stored default is the ticks of MinValue, so a player without a quest
					// time rereads the tree on every get until a real time is assigned.
					_nextQuestTime = new DateTime(DataRoot.GetInt64("Player.NextQuestTime", DateTime.MinValue.Ticks), DateTimeKind.Utc);
				}
				
				return _nextQuestTime;
			}
			
			set
			{
				dirty = true;
				// Setters like this one always mark dirty, even when the value is unchanged.
				_nextQuestTime = value;
				DataRoot.SetInt64("Player.NextQuestTime", value.Ticks, true);
			}
		}
		#endregion
		
		#region Facebook
		public string FbAccessToken
		{
			get
			{
				if (_fbAccessToken == null)
				{
					// A missing token leaves the cache null, so the tree is queried again on every
					// get until a token is set.
					_fbAccessToken = DataRoot.GetString("Player.FbAccessToken", null);
				}
				
				return _fbAccessToken;
			}
			
			set
			{
				dirty = true;
				_fbAccessToken = value;
				DataRoot.SetString("Player.FbAccessToken", value, true);
			}
		}

		public bool SimpleGraphic
		{
			get
			{
				if (_simpleGraphic == null)
				{
					// The nullable field separates "not read" from a stored false, so the tree is
					// read only once.
					_simpleGraphic = DataRoot.GetBoolean("Player.SimpleGraphic", false);
				}
				return _simpleGraphic.Value;
			}

			set
			{
				dirty = true;
				_simpleGraphic = value;
				DataRoot.SetBoolean("Player.SimpleGraphic", value, true);
			}
		}
		#endregion
		
		#region NoAds
		/// <summary>
		/// Uncached. This and the other properties below read the tree on every get and mark dirty
		/// on every set.
		/// </summary>
		public bool IsNoAdsPurchased
		{
			get
			{
				return DataRoot.GetBoolean("Player.NoAds", false);
			}
			
			set
			{
				DataRoot.SetBoolean("Player.NoAds", value, true);
				dirty = true;
			}
		}
		#endregion

		#region MoneyBonus
		public int MoneyBonus
		{
			get
			{
				return DataRoot.GetInt32("Player.MoneyBonus", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Player.MoneyBonus", value, true);
				dirty = true;
			}
		}
		#endregion
		
		#region FBFirstLogin
		public bool FBFirstLogin
		{
			get
			{
				return DataRoot.GetBoolean("Stats.FBFirstLogin", true);
			}
			set
			{
				DataRoot.SetBoolean("Stats.FBFirstLogin", value, true);
				dirty = true;
			}
		}
		#endregion
		// Statistics
		#region Turns Stats
		public int TotalTurns
		{
			get
			{
				return DataRoot.GetInt32("Stats.Turns", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.Turns", value, true);
				dirty = true;
			}
		}
		
		public int MaxTurnsInOneSession
		{
			get
			{
				return DataRoot.GetInt32("Stats.MaxTurnsInOneSession", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.MaxTurnsInOneSession", value, true);
				dirty = true;
			}
		}
		#endregion
		#region Money
		public int TotalMoneySpend
		{
			get
			{
				return DataRoot.GetInt32("Stats.MoneySpend", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.MoneySpend", value, true);
				dirty = true;
			}
		}
		
		public int TotalMoneyIncome
		{
			get
			{
				return DataRoot.GetInt32("Stats.TotalMoneyIncome", 0);
			}
			
			set
			{
				// Achievement progress grows by the difference from the stored total. For example,
				// 100 becoming 150 adds 50 to both achievements, and a lower value adds a negative
				// amount. The old total has to be read before the new one is stored, or the
				// difference would be zero.
				AchievementProgress.IncreaseBy("Rich", value - TotalMoneyIncome);
				AchievementProgress.IncreaseBy("SoRich", value - TotalMoneyIncome);
				DataRoot.SetInt32("Stats.TotalMoneyIncome", value, true);
				dirty = true;
			}
		}
		#endregion
		#region Consul
		public int ConsulUsed
		{
			get
			{
				return DataRoot.GetInt32("Stats.ConsulUsed", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.ConsulUsed", value, true);
				dirty = true;
			}
		}
		#endregion
		#region Revolutions
		public int Revolutions
		{
			get
			{
				return DataRoot.GetInt32("Stats.Revolutions", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.Revolutions", value, true);
				dirty = true;
			}
		}
		#endregion
		#region Bribes
		public int TotalBribes
		{
			get
			{
				return DataRoot.GetInt32("Stats.TotalBribes", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.TotalBribes", value, true);
				dirty = true;
			}
		}
		#endregion
		#region Jails
		public int TotalJails
		{
			get
			{
				return DataRoot.GetInt32("Stats.TotalJails", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.TotalJails", value, true);
				dirty = true;
			}
		}
		#endregion
		#region PlotsRemoved
		public int PlotsRemoved
		{
			get
			{
				return DataRoot.GetInt32("Stats.PlotsRemoved", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.PlotsRemoved", value, true);
				dirty = true;
			}
		}
		#endregion
		#region WarningsCount
		public int WarningsCount
		{
			get
			{
				return DataRoot.GetInt32("Stats.WarningsCount", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.WarningsCount", value, true);
				dirty = true;
			}
		}
		#endregion
		#region TotalPlotsCount
		public int TotalPlotsCount
		{
			get
			{
				return DataRoot.GetInt32("Stats.TotalPlotsCount", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.TotalPlotsCount", value, true);
				dirty = true;
			}
		}
		#endregion
		#region YesAnswers
		public int YesAnswers
		{
			get
			{
				return DataRoot.GetInt32("Stats.YesAnswers", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.YesAnswers", value, true);
				dirty = true;
			}
		}
		#endregion
		#region NoAnswers
		public int NoAnswers
		{
			get
			{
				return DataRoot.GetInt32("Stats.NoAnswers", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.NoAnswers", value, true);
				// Each assignment adds exactly one to SayNo progress, whatever the difference
				// between the old and new counts.
				AchievementProgress.IncreaseBy("SayNo", 1);
				dirty = true;
			}
		}
		#endregion
		#region WarsVictored
		public int WarsVictored
		{
			get
			{
				return DataRoot.GetInt32("Stats.WarsVictored", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.WarsVictored", value, true);
				dirty = true;
			}
		}
		#endregion
		#region WarsDefeated
		public int WarsDefeated
		{
			get
			{
				return DataRoot.GetInt32("Stats.WarsDefeated", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.WarsDefeated", value, true);
				dirty = true;
			}
		}
		#endregion
		#region SecurityHired
		public int SecurityHired
		{
			get
			{
				return DataRoot.GetInt32("Stats.SecurityHired", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.SecurityHired", value, true);
				dirty = true;
			}
		}
		#endregion
		#region SecurityKilled
		public int SecurityKilled
		{
			get
			{
				return DataRoot.GetInt32("Stats.SecurityKilled", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.SecurityKilled", value, true);
				dirty = true;
			}
		}
		#endregion
		#region AttempAvoided
		public int AttempAvoided
		{
			get
			{
				return DataRoot.GetInt32("Stats.AttempAvoided", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.AttempAvoided", value, true);
				dirty = true;
			}
		}
		#endregion
		#region LongestRule
		public int LongestRule
		{
			get
			{
				return DataRoot.GetInt32("Stats.LongestRule", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.LongestRule", value, true);
				dirty = true;
			}
		}
		#endregion
		#region PopularPassions
		public int PopularPassions
		{
			get
			{
				return DataRoot.GetInt32("Stats.PopularPassions", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.PopularPassions", value, true);
				dirty = true;
			}
		}
		
		public int PopularPassionsAccepted
		{
			get
			{
				return DataRoot.GetInt32("Stats.PopularPassionsAccepted", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.PopularPassionsAccepted", value, true);
				dirty = true;
			}
		}
		
		public int PopularPassionsDeclined
		{
			get
			{
				return DataRoot.GetInt32("Stats.PopularPassionsDeclined", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.PopularPassionsDeclined", value, true);
				dirty = true;
			}
		}
		#endregion
		#region Plagues & Cataclysms
		public int Plagues
		{
			get
			{
				return DataRoot.GetInt32("Stats.Plagues", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.Plagues", value, true);
				dirty = true;
			}
		}
		
		public int Cataclysms
		{
			get
			{
				return DataRoot.GetInt32("Stats.Cataclysms", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Stats.Cataclysms", value, true);
				dirty = true;
			}
		}
		
		/// <summary>
		/// Derived only, with no stored key, so it cannot be set directly; change Plagues or
		/// Cataclysms instead.
		/// </summary>
		public int Catastrophies
		{
			get
			{
				return Plagues + Cataclysms;
			}
		}
		#endregion
		#region Audience
		/// <summary>
		/// The key contains faction.KeyName, so factions that share a KeyName share one counter. A
		/// null faction fails when KeyName is read.
		/// </summary>
		public int GetAudienceCount(Faction faction)
		{
			return DataRoot.GetInt32(string.Format("Stats.Factions.Instance.{0}.AudienceCount", faction.KeyName), 0);
		}
		
		public void SetAudienceCount(Faction faction, int value)
		{
			DataRoot.SetInt32(string.Format("Stats.Factions.Instance.{0}.AudienceCount", faction.KeyName), value, true);
			dirty = true;
		}
		
		public int AllAudienceCount
		{
			get
			{
				int res = 0;
				// Sums the TotalAudienceCount keys, not the AudienceCount keys, across the
				// factions of GameSession.Current. This needs an active session.
				GameSession.Current.Factions.ForEach(f => res += GetTotalAudienceCount(f));
				return res;
			}
		}
		#endregion
		#region Gold
		public int GetGoldCount(Faction faction)
		{
			return DataRoot.GetInt32(string.Format("Stats.Factions.Instance.{0}.GoldCount", faction.KeyName), 0);
		}
		
		public void SetGoldCount(Faction faction, int value)
		{
			DataRoot.SetInt32(string.Format("Stats.Factions.Instance.{0}.GoldCount", faction.KeyName), value, true);
			dirty = true;
		}
		
		public int GoldCrossGained
		{
			get
			{
				int res = 0;
				// Sums GetGoldCount over the factions of the current session. Factions absent from
				// that list do not count, even if they have stored values.
				GameSession.Current.Factions.ForEach(f => res += GetGoldCount(f));
				return res;
			}
		}
		#endregion
		#region Total Audience 
		public int GetTotalAudienceCount(Faction faction)
		{
			return DataRoot.GetInt32(string.Format("Stats.Factions.Instance.{0}.TotalAudienceCount", faction.KeyName), 0);
		}
		
		public void SetTotalAudienceCount(Faction faction, int value)
		{
			DataRoot.SetInt32(string.Format("Stats.Factions.Instance.{0}.TotalAudienceCount", faction.KeyName), value, true);
			dirty = true;
		}
		#endregion
		#region Achievements
		public bool GetWasGold(Faction faction)
		{
			return DataRoot.GetBoolean(string.Format("Stats.{0}.WasGold", faction.KeyName), false);
		}
		public bool GetWasRed(Faction faction)
		{
			return DataRoot.GetBoolean(string.Format("Stats.{0}.WasRed", faction.KeyName), false);
		}
		public void SetWasGold(Faction faction)
		{
			// Progress advances only on the first call for each faction; repeated calls just
			// rewrite true. The flag is checked before it is set, and reversing that order would
			// stop the achievement from ever advancing.
			if(!GetWasGold(faction))AchievementProgress.IncreaseBy("AllGold", 1);
			DataRoot.SetBoolean(string.Format("Stats.{0}.WasGold", faction.KeyName), true, true);
			dirty = true;
		}
		public void SetWasRed(Faction faction)
		{
			// Same first-time-only rule as SetWasGold, applied to the red flag and its
			// achievement.
			if(!GetWasRed(faction))AchievementProgress.IncreaseBy("Hitler", 1);
			DataRoot.SetBoolean(string.Format("Stats.{0}.WasRed", faction.KeyName), true, true);
			dirty = true;
		}
		#endregion
		#region My Majesty promo
		public bool EnabledMyMajestyPromo
		{
			get
			{
				return DataRoot.GetBoolean("Promo.MyMajesty", true);
			}
			set
			{
				// The write depends on the shared dirty flag, so it also happens when the value is
				// unchanged but another change is still unsaved. In every case the stored value
				// ends equal to value. The tutorial, music and sound flags below use the same
				// pattern.
				dirty |= (EnabledMyMajestyPromo != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Promo.MyMajesty", value, true);        
				}
			}
		}
		#endregion
		#region Rate
		public bool IsApplicationRated
		{
			get
			{
				return DataRoot.GetBoolean("Game.IsRated", false);
			}
			set
			{
				dirty |= (IsApplicationRated != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Game.IsRated", value, true);        
				}
			}
		}
		#endregion
		#region Language
		/// <summary>
		/// On first read with nothing saved, the locale is chosen from the device language and
		/// saved at once, so the choice is fixed from then on even if the device language changes.
		/// </summary>
		public string Language
		{
			get
			{
				if (_language == null)
				{
					_language = DataRoot.GetString("Game.Language", null);
					
					if (_language == null)
					{
						// Russian system language maps to "ru-RU"; any other language maps to
						// "en-US".
						if (Application.systemLanguage == SystemLanguage.Russian)
						{
							_language = "ru-RU";
						}
						else
						{
							_language = "en-US";
						}
						
						dirty = true;
						DataRoot.SetString("Game.Language", _language, true);
					}
				}
				
				return _language;
			}
			
			set
			{
				// The cache is updated only inside the dirty branch. Compared with the getter,
				// assigning null here caches null, and the next get then falls back to the stored
				// key or the device default.
				dirty |= (_language != value);
				
				if (dirty)
				{
					_language = value;
					DataRoot.SetString("Game.Language", value, true);
				}
			}
		}
		#endregion
		#region InGameTicks
		public long InGameTicks
		{
			get
			{
				return DataRoot.GetInt64("Player.InGameTicks", 0);      
			}
			set
			{
				DataRoot.SetInt64("Player.InGameTicks", value, true);   
				dirty = true;
			}
		}
		#endregion
		
		#region MusicEnabled
		public bool MusicEnabled
		{
			get
			{
				return DataRoot.GetBoolean("Player.MusicEnabled", true);      
			}
			set
			{
				dirty |= (MusicEnabled != value);
				if (dirty)
				{
					DataRoot.SetBoolean("Player.MusicEnabled", value, true);     
				}
			}
		}
		#endregion
		#region SfxEnabled
		public bool SfxEnabled
		{
			get
			{
				// The key string differs from the property name. Existing saves are stored under
				// this exact string, so changing it would reset the setting to true.
				return DataRoot.GetBoolean("Player.SxfEnabled", true);      
			}
			set
			{
				dirty |= (SfxEnabled != value);
				if (dirty)
				{
					DataRoot.SetBoolean("Player.SxfEnabled", value, true);     
				}
			}
		}
		#endregion
		#region BrokerLevel
		public int BrokerLevel
		{
			get
			{
				return DataRoot.GetInt32("Broker.Level", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Broker.Level", value, true);
				dirty = true;
			}
		}
		#endregion

		#region BrokerIncome
		public int BrokerIncome
		{
			get
			{
				return DataRoot.GetInt32("Broker.Income", 0);
			}
			
			set
			{
				DataRoot.SetInt32("Broker.Income", value, true);
				dirty = true;
			}
		}
		#endregion
		
		#region BrokerLastUse
		/// <summary>
		/// Lazily loaded. When nothing is stored, the first read records SafeUtcNow as the last
		/// use. Both branches go through the setter, so even reading a value that was already
		/// stored marks the player dirty.
		/// </summary>
		public DateTime BrokerLastUse
		{
			get
			{
				if (_brokerLastUse == DateTime.MinValue)
				{
					long ticks = DataRoot.GetInt64("Broker.LastUse", -1);

					// -1 means no broker use was ever stored. Real tick counts are never negative.
					if (ticks == -1)
                    {
						BrokerLastUse = DateTime.SpecifyKind(SafeUtcNow, DateTimeKind.Utc);
					}
					else
                    {
						BrokerLastUse = new DateTime(ticks, DateTimeKind.Utc);
					}
				}
				
				return _brokerLastUse;
			}
			
			set
			{
				_brokerLastUse = value;
				DataRoot.SetInt64("Broker.LastUse", value.Ticks, true);
				dirty = true;
			}
		}
		#endregion

		#region Tutorial
		/// <summary>
		/// Turns every tutorial flag back on. If the consul tutorial had been completed, the
		/// singleton's Consul gets one extra. The check must come before IsConsulTutorial is set to
		/// true, otherwise the bonus could never be granted.
		/// </summary>
		public void ResetTutorial()
		{
			IsMainTutorial = true;
			IsQuestionTutorial = true;
			IsReportTutorial = true;
			IsSecondAudienceTutorial = true;
			// The increment goes to RealPlayer, not to this instance, so calling ResetTutorial on
			// another instance changes the singleton's Consul.
			if (!IsConsulTutorial)
				RealPlayer.Consul++;
			IsConsulTutorial = true;
			IsGoldCrossTutorial = true;
			IsWarningTutorial = true;
			IsPlotTutorial = true;
			IsJailTutorial = true;
			IsQuestTutorial = true;
			IsOverflowTutorial = true;
			YouCanEarnTutorial = true;		
			AttemptTutorial = true;
			EndAttemptTutorial = true;
			BuySecurityTutorial = true;
			PassionTutorial = true;
			WarTutorial = true;
			CataclysmTutorial = true;
			BrokersBoardTutorial = true;
			MarketTutorial = true;
			StatueTutorial = true;
		}

		/// <summary>
		/// Marks every tutorial as done. Unlike ResetTutorial, it does not touch Consul.
		/// </summary>
		public void SkipTutorial()
        {
			IsMainTutorial = false;
			IsQuestionTutorial = false;
			IsReportTutorial = false;
			IsSecondAudienceTutorial = false;
			IsConsulTutorial = false;
			IsGoldCrossTutorial = false;
			IsWarningTutorial = false;
			IsPlotTutorial = false;
			IsJailTutorial = false;
			IsQuestTutorial = false;
			IsOverflowTutorial = false;
			YouCanEarnTutorial = false;		
			AttemptTutorial = false;
			EndAttemptTutorial = false;
			BuySecurityTutorial = false;
			PassionTutorial = false;
			WarTutorial = false;
			CataclysmTutorial = false;
			BrokersBoardTutorial = false;
			MarketTutorial = false;
			StatueTutorial = false;
		}
		
		/// <summary>
		/// A missing key reads as true. Every tutorial flag below works this way, so a new player
		/// sees all tutorials until each is set to false.
		/// </summary>
		public bool IsMainTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.IsMainTutorial", true);
			}
			
			set
			{
				dirty |= (IsMainTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.IsMainTutorial", value, true);
				}
			}
		}
		
		public bool IsQuestionTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.IsQuestionTutorial", true);
			}
			
			set
			{
				dirty |= (IsQuestionTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.IsQuestionTutorial", value, true);
				}
			}
		}

		public bool IsReportTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.IsReportTutorial", true);
			}
			
			set
			{
				dirty |= (IsReportTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.IsReportTutorial", value, true);
				}
			}
		}
		
		public bool IsSecondAudienceTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.IsSecondAudienceTutorial", true);
			}
			
			set
			{
				dirty |= (IsSecondAudienceTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.IsSecondAudienceTutorial", value, true);
				}
			}
		}
		
		public bool IsConsulTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.IsConsulTutorial", true);
			}
			
			set
			{
				dirty |= (IsConsulTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.IsConsulTutorial", value, true);
				}
			}
		}
		
		public bool IsGoldCrossTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.IsGoldCrossTutorial", true);
			}
			
			set
			{
				dirty |= (IsGoldCrossTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.IsGoldCrossTutorial", value, true);
				}
			}
		}
		
		public bool IsWarningTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.IsWarningTutorial", true);
			}
			
			set
			{
				dirty |= (IsWarningTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.IsWarningTutorial", value, true);
				}
			}
		}
		
		public bool IsPlotTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.IsPlotTutorial", true);
			}
			
			set
			{
				dirty |= (IsPlotTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.IsPlotTutorial", value, true);
				}
			}
		}
		
		public bool IsJailTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.IsJailTutorial", true);
			}
			
			set
			{
				dirty |= (IsJailTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.IsJailTutorial", value, true);
				}
			}
		}
		
		public bool IsQuestTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.IsQuestTutorial", true);
			}
			
			set
			{
				dirty |= (IsQuestTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.IsQuestTutorial", value, true);
				}
			}
		}

		public bool IsOverflowTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.IsOverflowTutorial", true);
			}
			
			set
			{
				dirty |= (IsOverflowTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.IsOverflowTutorial", value, true);
				}
			}
		}
		
		public bool YouCanEarnTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.YouCanEarnTutorial", true);
			}
			
			set
			{
				dirty |= (YouCanEarnTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.YouCanEarnTutorial", value, true);
				}
			}
		}
		
		public bool AttemptTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.AttemptTutorial", true);
			}
			
			set
			{
				dirty |= (AttemptTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.AttemptTutorial", value, true);
				}
			}
		}
		
		public bool EndAttemptTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.EndAttemptTutorial", true);
			}
			
			set
			{
				dirty |= (EndAttemptTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.EndAttemptTutorial", value, true);
				}
			}
		}
		
		public bool BuySecurityTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.BuySecurityTutorial", true);
			}
			
			set
			{
				dirty |= (BuySecurityTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.BuySecurityTutorial", value, true);
				}
			}
		}
		
		public bool PassionTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.PassionTutorial", true);
			}
			
			set
			{
				dirty |= (PassionTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.PassionTutorial", value, true);
				}
			}
		}
		
		public bool WarTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.WarTutorial", true);
			}
			
			set
			{
				dirty |= (WarTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.WarTutorial", value, true);
				}
			}
		}
		
		public bool CataclysmTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.CataclysmTutorial", true);
			}
			
			set
			{
				dirty |= (CataclysmTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.CataclysmTutorial", value, true);
				}
			}
		}
		
		public bool BrokersBoardTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.BrokersBoardTutorial", true);
			}
			
			set
			{
				dirty |= (BrokersBoardTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.BrokersBoardTutorial", value, true);
				}
			}
		}
		
		public bool MarketTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.MarketTutorial", true);
			}
			
			set
			{
				dirty |= (MarketTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.MarketTutorial", value, true);
				}
			}
		}
		
		public bool StatueTutorial
		{
			get
			{
				return DataRoot.GetBoolean("Player.StatueTutorial", true);
			}
			
			set
			{
				dirty |= (StatueTutorial != value);
				
				if (dirty)
				{
					DataRoot.SetBoolean("Player.StatueTutorial", value, true);
				}
			}
		}
		#endregion 
		
		#region CoinsBundle
		/// <summary>
		/// With nothing stored, the first read sets the stamp to 172800 seconds (48 hours) after
		/// SafeUtcNow in local time, and saves it through the setter so later reads return the same
		/// moment.
		/// </summary>
		public DateTime CoinsBundleOfferTimeStamp
		{
			get
			{
				long ticks = DataRoot.GetInt64("Player.CoinsBundleOfferTimeStamp", -1);
				
				if( ticks < 0)
				{	
					// The value is converted to local time before the ticks are taken, so the
					// stored ticks are local-time ticks, and the getter labels them Local when it
					// reads them back.
					ticks = SafeUtcNow.ToLocalTime().AddSeconds(172800).Ticks;					
					return CoinsBundleOfferTimeStamp = new DateTime(ticks, DateTimeKind.Local);					
				}
				else return new DateTime(ticks, DateTimeKind.Local);
			}
			
			set
			{
				DataRoot.SetInt64("Player.CoinsBundleOfferTimeStamp", value.Ticks, true);
				dirty = true;
			}
		}
		#endregion
	}
}
