/*
 * Holds the player's progress, currency, keys, settings and hero unlocks in one component that
 * survives scene loads, and mirrors most of it in PlayerPrefs. Awake makes the first copy the
 * static instance, destroys any duplicate, and loads two text resources: a JSON level list and a
 * comma-separated table of weighted coin rewards per level. Start then calls Init, which reads
 * each saved value and the four semicolon-separated id lists, updates the consecutive-day login
 * streak and makes sure a UUID exists. Most changes stay in memory until SaveData writes them, but
 * a few setters write their own key at once.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class Data_Game : MonoBehaviour
{
	/// <summary>
	/// Config is loaded in Awake, not Start, so levelList and boxCoinDict are filled before Init
	/// and before the Start methods of other objects in the scene run.
	/// </summary>
	private void Awake()
	{
		if (Data_Game.instance == null)
		{
			Data_Game.instance = this;
			DontDestroyOnLoad(gameObject);
			this.LoadLevelConfigData();
			this.InitBoxCoinCfg();
			return;
		}
		// The duplicate is removed in the same frame, so its Start never runs and it never reloads
		// the prefs.
		DestroyImmediate(gameObject);
	}

	private void Start()
	{
		this.Init();
	}

	/// <summary>
	/// Reads the "id;id;" format that SaveHerosUnlockList writes. The trailing semicolon leaves an
	/// empty last token, which TryParse rejects, so "3;7;" gives [3, 7]. Tokens that are not
	/// numbers are also skipped. The other three list loaders work the same way.
	/// </summary>
	private void InitHerosUnlockList()
	{
		string[] items = PlayerPrefs.GetString("HerosUnlockList3").Split(';');
		this.herosUnlockList.Clear();
		for (int i = 0; i < items.Length; i++)
		{
			int item = 0;
			if (int.TryParse(items[i], out item))
			{
				this.herosUnlockList.Add(item);
			}
		}
	}

	private void InitHerosShowedNewUnlockList()
	{
		string[] items = PlayerPrefs.GetString("HerosShowedNewUnlockList3").Split(';');
		this.herosShowedNewUnlockList.Clear();
		for (int i = 0; i < items.Length; i++)
		{
			int item = 0;
			if (int.TryParse(items[i], out item))
			{
				this.herosShowedNewUnlockList.Add(item);
			}
		}
	}

	/// <summary>
	/// Both dates are compared as whole days. The stored day is midnight and now includes the time
	/// of day, so a login the next day at 09:00 is 1 day 9 hours: Days is 1 and the streak grows. A
	/// second login on the same day (Days 0) leaves it as it is. A longer gap resets it to 0, and
	/// so does a negative span when the clock goes backwards. With no saved date the default gives
	/// a very large gap, so a first run starts at 0. The result is saved here, not in SaveData.
	/// </summary>
	private void InitCurUninterruptedPlayDays()
	{
		this.curUninterruptedPlayDays = PlayerPrefs.GetInt("CurUninterruptedPlayDays3");
		int lastLoginYear = PlayerPrefs.GetInt("LastLoginY3", 2000);
		int lastLoginMonth = PlayerPrefs.GetInt("LastLoginM3", 1);
		int lastLoginDay = PlayerPrefs.GetInt("LastLoginD3", 1);
		DateTime lastLogin = new DateTime(lastLoginYear, lastLoginMonth, lastLoginDay);
		DateTime now = DateTime.Now.ToLocalTime();
		TimeSpan timeSpan = now - lastLogin;
		if (timeSpan.Days == 1)
		{
			this.curUninterruptedPlayDays++;
		}
		else if (timeSpan.Days != 0)
		{
			this.curUninterruptedPlayDays = 0;
		}
		PlayerPrefs.SetInt("LastLoginY3", now.Year);
		PlayerPrefs.SetInt("LastLoginM3", now.Month);
		PlayerPrefs.SetInt("LastLoginD3", now.Day);
		PlayerPrefs.SetInt("CurUninterruptedPlayDays3", this.curUninterruptedPlayDays);
	}

	private void InitLevelAlreadyGotKeyList()
	{
		string[] items = PlayerPrefs.GetString("LevelAlreadyGotKeyList3").Split(';');
		this.levelAlreadyGotKeyList.Clear();
		for (int i = 0; i < items.Length; i++)
		{
			int item = 0;
			if (int.TryParse(items[i], out item))
			{
				this.levelAlreadyGotKeyList.Add(item);
			}
		}
	}

	private void InitCurGotHerosListForTreasureChest()
	{
		string[] items = PlayerPrefs.GetString("CurGotHerosListForTreasureChest3").Split(';');
		this.curGotHerosListForTreasureChest.Clear();
		for (int i = 0; i < items.Length; i++)
		{
			int item = 0;
			if (int.TryParse(items[i], out item))
			{
				this.curGotHerosListForTreasureChest.Add(item);
			}
		}
	}

	/// <summary>
	/// Values absent from PlayerPrefs take the defaults given here. curOpenTreasureChestTimes
	/// starts at 1, and so does curUsedPlayerId.
	/// </summary>
	public void Init()
	{
		this.Level = PlayerPrefs.GetInt("Level3");
		this.Coins = PlayerPrefs.GetInt("Coins3");
		this.RoadDots = PlayerPrefs.GetInt("RoadDots3");
		this.VibrateOn = PlayerPrefs.GetInt("VibrateOn", 1);
		this.SoundOn = PlayerPrefs.GetInt("SoundOn", 1);
		this.Round = PlayerPrefs.GetInt("Round3", 0);
		this.enableSceneLoadingEffect = (PlayerPrefs.GetInt("EnableSceneLoadingEffect", 0) == 1);
		this.curUsedPlayerId = PlayerPrefs.GetInt("CurUsedPlayerId3", 1);
		this.keysCount = PlayerPrefs.GetInt("KeysCount3", 0);
		this.curCollectedRoadDots = PlayerPrefs.GetInt("CurCollectedRoadDots3", 0);
		this.lastAddKeysGotCoinsLevel = PlayerPrefs.GetInt("LastAddKeysGotCoinsLevel3", 0);
		this.curOpenTreasureChestTimes = PlayerPrefs.GetInt("CurOpenTreasureChestTimes3", 1);
		this.curCoinsTotalCountForKeysGot = PlayerPrefs.GetInt("CurCoinsTotalCountForKeysGot3", 0);
		this.curLevelTotalCountForKeysGot = PlayerPrefs.GetInt("CurLevelTotalCountForKeysGot3", 0);
		this.isKeysGotFull = (PlayerPrefs.GetInt("IsKeysGotFull3", 0) != 0);
		this.InitHerosUnlockList();
		this.InitHerosShowedNewUnlockList();
		this.InitCurUninterruptedPlayDays();
		this.InitLevelAlreadyGotKeyList();
		this.InitCurGotHerosListForTreasureChest();
		foreach (int id in this.curGotHerosListForTreasureChest)
		{
			Debug.Log(id.ToString() + ",");
		}
		// This runs after curUsedPlayerId is loaded, because the coin bonus is looked up for that
		// hero. GetActualCoins reads the bonus as a percentage.
		ShopManager shopManager = new ShopManager();
		shopManager.Init();
		this.curCoinAddition = shopManager.GetCoinAddition(this.curUsedPlayerId);
		this.UUID = PlayerPrefs.GetString("UUID", "");
		// An empty string means no UUID was saved, so one is generated once and kept from then on.
		if (this.UUID == "")
		{
			this.UUID = CommonHelper.GenerateUID();
			PlayerPrefs.SetString("UUID", this.UUID);
		}
	}

	/// <summary>
	/// Each id is followed by ';'. [3, 7] gives "3;7;" and an empty list gives "".
	/// </summary>
	private void SaveHerosUnlockList()
	{
		string text = "";
		foreach (int id in this.herosUnlockList)
		{
			text += id.ToString();
			text += ";";
		}
		PlayerPrefs.SetString("HerosUnlockList3", text);
	}

	private void SaveHerosShowedNewUnlockList()
	{
		string text = "";
		foreach (int id in this.herosShowedNewUnlockList)
		{
			text += id.ToString();
			text += ";";
		}
		PlayerPrefs.SetString("HerosShowedNewUnlockList3", text);
	}

	private void SaveLevelAlreadyGotKeyList()
	{
		string text = "";
		foreach (int level in this.levelAlreadyGotKeyList)
		{
			text += level.ToString();
			text += ";";
		}
		PlayerPrefs.SetString("LevelAlreadyGotKeyList3", text);
	}

	private void SaveCurGotHerosListForTreasureChest()
	{
		string text = "";
		foreach (int id in this.curGotHerosListForTreasureChest)
		{
			text += id.ToString();
			text += ";";
		}
		PlayerPrefs.SetString("CurGotHerosListForTreasureChest3", text);
	}

	/// <summary>
	/// Score and Money are not stored. curUninterruptedPlayDays and isKeysGotFull are not written
	/// here either; they are saved when they change.
	/// </summary>
	public void SaveData()
	{
		PlayerPrefs.SetInt("Level3", this.Level);
		PlayerPrefs.SetInt("Coins3", this.Coins);
		PlayerPrefs.SetInt("RoadDots3", this.RoadDots);
		PlayerPrefs.SetInt("VibrateOn", this.VibrateOn);
		PlayerPrefs.SetInt("SoundOn", this.SoundOn);
		PlayerPrefs.SetInt("Round3", this.Round);
		PlayerPrefs.SetInt("EnableSceneLoadingEffect", this.enableSceneLoadingEffect ? 1 : 0);
		PlayerPrefs.SetInt("CurUsedPlayerId3", this.curUsedPlayerId);
		PlayerPrefs.SetInt("KeysCount3", this.keysCount);
		PlayerPrefs.SetInt("CurOpenTreasureChestTimes3", this.curOpenTreasureChestTimes);
		PlayerPrefs.SetInt("CurCoinsTotalCountForKeysGot3", this.curCoinsTotalCountForKeysGot);
		PlayerPrefs.SetInt("CurLevelTotalCountForKeysGot3", this.curLevelTotalCountForKeysGot);
		PlayerPrefs.SetInt("CurCollectedRoadDots3", this.curCollectedRoadDots);
		PlayerPrefs.SetInt("LastAddKeysGotCoinsLevel3", this.lastAddKeysGotCoinsLevel);
		this.SaveHerosUnlockList();
		this.SaveHerosShowedNewUnlockList();
		this.SaveLevelAlreadyGotKeyList();
		this.SaveCurGotHerosListForTreasureChest();
	}

	/// <summary>
	/// Level is an index into levelList. With 20 entries, Level 19 wraps to 0 and Round goes up by
	/// one.
	/// </summary>
	public void AddLevel()
	{
		if (Data_Game.instance.Level >= this.levelList.Count - 1)
		{
			this.Level = 0;
			this.AddRound();
		}
		else
		{
			this.Level++;
		}
	}

	private void AddRound()
	{
		this.Round++;
	}

	public int AddCoins(int val)
	{
		this.Coins += val;
		return this.Coins;
	}

	public int AddRoadDots(int val)
	{
		this.RoadDots += val;
		return this.RoadDots;
	}

	public int GetCoins()
	{
		return this.Coins;
	}

	/// <summary>
	/// Expects an object with an integer array under "level_list". If the key is missing or is not
	/// an array, the list stays empty.
	/// </summary>
	private void LoadLevelConfigData()
	{
		JsonData jsonData = JsonMapper.ToObject(((TextAsset)Resources.Load("LevelData/level")).text);
		this.levelList = new List<int>();
		if (jsonData.ContainsKey("level_list"))
		{
			JsonData levelListData = jsonData["level_list"];
			if (levelListData.IsArray)
			{
				for (int i = 0; i < levelListData.Count; i++)
				{
					this.levelList.Add((int)levelListData[i]);
				}
			}
		}
	}

	/// <summary>
	/// An out-of-range Level falls back to the first entry, so levelList needs at least one entry.
	/// </summary>
	public string GetNextLevelName()
	{
		if (this.Level < this.levelList.Count)
		{
			return this.levelList[this.Level].ToString();
		}
		return this.levelList[0].ToString();
	}

	/// <summary>
	/// Gives a 1-based number that keeps counting across rounds. Level 4 in Round 2 with 20 levels
	/// gives 4 + 40 + 1 = 45.
	/// </summary>
	public int GetCurDisplayLevel()
	{
		return this.Level + Data_Game.instance.Round * this.levelList.Count + 1;
	}

	public bool IsHeroUnlocked(int id)
	{
		foreach (int unlockedId in this.herosUnlockList)
		{
			if (unlockedId == id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Duplicates are ignored. The list is stored only when SaveData runs.
	/// </summary>
	public void SetUnlockedHero(int id)
	{
		if (this.IsHeroUnlocked(id))
		{
			return;
		}
		this.herosUnlockList.Add(id);
	}

	public bool IsHeroAlreadyShowUnlockTip(int id)
	{
		foreach (int shownId in this.herosShowedNewUnlockList)
		{
			if (shownId == id)
			{
				return true;
			}
		}
		return false;
	}

	public void SetNewUnlockTipShowed(int id)
	{
		if (this.IsHeroAlreadyShowUnlockTip(id))
		{
			return;
		}
		this.herosShowedNewUnlockList.Add(id);
	}

	/// <summary>
	/// Sets the in-memory defaults and deletes every PlayerPrefs key, including the UUID and the
	/// sound and vibration settings. Nothing is written back until SaveData runs.
	/// </summary>
	public void ResetData()
	{
		this.Level = 0;
		this.Score = 0;
		this.Money = 0;
		this.Coins = 0;
		this.RoadDots = 0;
		this.VibrateOn = 1;
		this.SoundOn = 1;
		this.Round = 0;
		this.curUsedPlayerId = 1;
		this.curUninterruptedPlayDays = 0;
		this.herosUnlockList.Clear();
		this.herosShowedNewUnlockList.Clear();
		this.levelAlreadyGotKeyList.Clear();
		this.curGotHerosListForTreasureChest.Clear();
		this.keysCount = 0;
		this.curCollectedRoadDots = 0;
		this.lastAddKeysGotCoinsLevel = 0;
		this.curOpenTreasureChestTimes = 1;
		this.curCoinsTotalCountForKeysGot = 0;
		this.curLevelTotalCountForKeysGot = 0;
		this.isKeysGotFull = false;
		this.enableSceneLoadingEffect = true;
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// Rounds up after the bonus is applied. 10 coins with a bonus of 25 gives 12.5, which becomes
	/// 13.
	/// </summary>
	public int GetActualCoins(int coins)
	{
		return (int)Mathf.Ceil(coins + coins * (this.curCoinAddition / 100f));
	}

	/// <summary>
	/// The first line is a header. A row needs at least 34 columns: column 0 is the level key,
	/// column 1 is not read, and columns 2 to 33 hold 16 pairs of coin amount and weight. Pairs
	/// with a weight of 0 or less are dropped. Each kept pair gets an inclusive range that follows
	/// on from the one before: weights 5, 0, 3 give 0-4 and 5-7, with a total of 8. A repeated
	/// level key makes Add throw. The return value is not used by Awake.
	/// </summary>
	private bool InitBoxCoinCfg()
	{
		this.boxCoinDict = new Dictionary<int, Data_Game.LEVEL_BOX_ITEM>();
		string[] lines = ((TextAsset)Resources.Load("LevelData/exp_box")).text.Split('\n');
		if (lines.Length < 2)
		{
			return false;
		}
		for (int i = 1; i < lines.Length; i++)
		{
			string[] items = lines[i].Split(',');
			if (items.Length >= 34)
			{
				int key = int.Parse(items[0]);
				Data_Game.LEVEL_BOX_ITEM levelBoxItem = new Data_Game.LEVEL_BOX_ITEM();
				levelBoxItem.totalWeight = 0;
				levelBoxItem.coinItems = new List<Data_Game.BOX_COIN_ITEM>();
				int column = 2;
				int nextMin = 0;
				for (int j = 0; j < 16; j++)
				{
					Data_Game.BOX_COIN_ITEM coinItem = new Data_Game.BOX_COIN_ITEM();
					coinItem.num = int.Parse(items[column]);
					coinItem.weight = int.Parse(items[column + 1]);
					if (coinItem.weight > 0)
					{
						coinItem.min = nextMin;
						coinItem.max = nextMin + coinItem.weight - 1;
						nextMin = coinItem.max + 1;
						levelBoxItem.totalWeight += coinItem.weight;
						levelBoxItem.coinItems.Add(coinItem);
					}
					column += 2;
				}
				this.boxCoinDict.Add(key, levelBoxItem);
			}
		}
		return true;
	}

	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so the roll falls in 0 to
	/// totalWeight-1, which matches the ranges. In the example above a roll of 6 picks the second
	/// kept pair. A level that is not in the table gets 3, and so does a level whose total weight
	/// is 0.
	/// </summary>
	public int GetBoxGeneratedCoinNum(int levelId)
	{
		if (!this.boxCoinDict.ContainsKey(levelId))
		{
			return 3;
		}
		int roll = UnityEngine.Random.Range(0, this.boxCoinDict[levelId].totalWeight);
		foreach (Data_Game.BOX_COIN_ITEM coinItem in this.boxCoinDict[levelId].coinItems)
		{
			if (roll >= coinItem.min && roll <= coinItem.max)
			{
				return coinItem.num;
			}
		}
		return 3;
	}

	/// <summary>
	/// The key count is capped at 3.
	/// </summary>
	public void AddKey(int count = 1)
	{
		this.keysCount += count;
		if (this.keysCount > 3)
		{
			this.keysCount = 3;
		}
	}

	/// <summary>
	/// When the count reaches 0, both progress counters go back to 0. Any count below 3 clears the
	/// full flag and saves it at once.
	/// </summary>
	public void ReduceKey(int count = 1)
	{
		this.keysCount -= count;
		if (this.keysCount <= 0)
		{
			this.keysCount = 0;
			this.curCoinsTotalCountForKeysGot = 0;
			this.curLevelTotalCountForKeysGot = 0;
		}
		if (this.keysCount < 3)
		{
			this.isKeysGotFull = false;
			PlayerPrefs.SetInt("IsKeysGotFull3", 0);
		}
	}

	public int GetCurKeyCount()
	{
		return this.keysCount;
	}

	public bool IsLevelGotKey(int displayLevelId)
	{
		foreach (int level in this.levelAlreadyGotKeyList)
		{
			if (level == displayLevelId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Unlike hero unlocks, this change is saved at once.
	/// </summary>
	public void SetLevelGotKey(int displayLevelId)
	{
		if (this.IsLevelGotKey(displayLevelId))
		{
			return;
		}
		this.levelAlreadyGotKeyList.Add(displayLevelId);
		this.SaveLevelAlreadyGotKeyList();
	}

	public int GetCurOpenTreasureChestTimes()
	{
		return this.curOpenTreasureChestTimes;
	}

	public void SetCurOpenTreasureChestTimes(int val)
	{
		this.curOpenTreasureChestTimes = val;
		PlayerPrefs.SetInt("CurOpenTreasureChestTimes3", this.curOpenTreasureChestTimes);
	}

	/// <summary>
	/// Counts coins only while at least one key is held and the full flag is clear. The level
	/// counter rises once for each change of display level, not once per call. The call that
	/// reaches 3 keys still adds its coins before the flag freezes further counting; the flag
	/// clears again when ReduceKey drops the count below 3.
	/// </summary>
	public void AddCurCoinsTotalCountForKeysGot(int count)
	{
		if (this.keysCount <= 0)
		{
			return;
		}
		if (this.isKeysGotFull)
		{
			return;
		}
		this.curCoinsTotalCountForKeysGot += count;
		if (this.lastAddKeysGotCoinsLevel != this.GetCurDisplayLevel())
		{
			this.curLevelTotalCountForKeysGot++;
			this.lastAddKeysGotCoinsLevel = this.GetCurDisplayLevel();
		}
		if (this.keysCount >= 3)
		{
			this.isKeysGotFull = true;
			PlayerPrefs.SetInt("IsKeysGotFull3", 1);
		}
	}

	public int GetCurCoinsTotalCountForKeysGot()
	{
		return this.curCoinsTotalCountForKeysGot;
	}

	public int GetCurLevelTotalCountForKeysGot()
	{
		return this.curLevelTotalCountForKeysGot;
	}

	public bool IsHerosGotForTreasureChest(int id)
	{
		foreach (int gotId in this.curGotHerosListForTreasureChest)
		{
			if (gotId == id)
			{
				return true;
			}
		}
		return false;
	}

	public void SetHeroGotForTreasureChest(int id)
	{
		if (this.IsHerosGotForTreasureChest(id))
		{
			return;
		}
		this.curGotHerosListForTreasureChest.Add(id);
		this.SaveCurGotHerosListForTreasureChest();
	}

	public float GetSpeedModifiedFactor()
	{
		return this.speedModifiedFactor;
	}

	public float GetTimeModifiedFactor()
	{
		return this.timeModifiedFactor;
	}

	/// <summary>
	/// The three properties read and write serialized fields, so their starting values come from
	/// the Inspector.
	/// </summary>
	public float speedModifiedFactor
	{
		get
		{
			return this._speedModifiedFactor;
		}
		set
		{
			this._speedModifiedFactor = value;
		}
	}

	public float timeModifiedFactor
	{
		get
		{
			return this._timeModifiedFactor;
		}
		set
		{
			this._timeModifiedFactor = value;
		}
	}

	public float playerMoveSpeed
	{
		get
		{
			return this._playerMoveSpeed;
		}
		set
		{
			this._playerMoveSpeed = value;
		}
	}

	[HideInInspector]
	public int Level;

	[HideInInspector]
	public int Score;

	[HideInInspector]
	public int Money;

	[HideInInspector]
	public int Coins;

	[HideInInspector]
	public int RoadDots;

	[HideInInspector]
	public int Round;

	[HideInInspector]
	public int curUninterruptedPlayDays;

	[HideInInspector]
	public int VibrateOn = 1;

	[HideInInspector]
	public int SoundOn = 1;

	[HideInInspector]
	public bool enableSceneLoadingEffect;

	[HideInInspector]
	public int curUsedPlayerId = 1;

	/// <summary>
	/// A bonus percentage for the hero in use, set in Init.
	/// </summary>
	[HideInInspector]
	public float curCoinAddition;

	/// <summary>
	/// Kept between 0 and 3 by AddKey and ReduceKey.
	/// </summary>
	[HideInInspector]
	public int keysCount;

	[HideInInspector]
	public int curOpenTreasureChestTimes;

	[HideInInspector]
	public int curCoinsTotalCountForKeysGot;

	[HideInInspector]
	public int curLevelTotalCountForKeysGot;

	private bool isKeysGotFull;

	/// <summary>
	/// The display level at which coins were last counted for keys; it stops one level from being
	/// counted twice.
	/// </summary>
	private int lastAddKeysGotCoinsLevel;

	[HideInInspector]
	public int curCollectedRoadDots;

	[HideInInspector]
	public string UUID;

	/// <summary>
	/// Static and never stored, so it resets only when the app restarts.
	/// </summary>
	[HideInInspector]
	public static bool logoShowed = false;

	private List<int> herosUnlockList = new List<int>();

	private List<int> herosShowedNewUnlockList = new List<int>();

	private List<int> levelAlreadyGotKeyList = new List<int>();

	private List<int> curGotHerosListForTreasureChest = new List<int>();

	public static Data_Game instance;

	[HideInInspector]
	public List<int> levelList;

	[HideInInspector]
	public bool autoCreateRoadDotMode;

	[SerializeField]
	private float _speedModifiedFactor = 1f;

	[SerializeField]
	private float _timeModifiedFactor = 1f;

	[SerializeField]
	private float _playerMoveSpeed = 12f;

	/// <summary>
	/// Keyed by the first CSV column, as filled by InitBoxCoinCfg.
	/// </summary>
	private Dictionary<int, Data_Game.LEVEL_BOX_ITEM> boxCoinDict;

	public class LEVEL_BOX_ITEM
	{
		public List<Data_Game.BOX_COIN_ITEM> coinItems;

		public int totalWeight;
	}

	/// <summary>
	/// min and max are an inclusive slice of the level's total weight; num is the coin amount given
	/// when the roll lands in that slice.
	/// </summary>
	public class BOX_COIN_ITEM
	{
		public int weight;

		public int min;

		public int max;

		public int num;
	}
}
