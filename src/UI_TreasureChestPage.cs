/*
 * Runs the treasure-chest page: the player opens cells by spending keys, first the saved chest
 * keys, then up to two more rounds of three keys granted by a rewarded video, after which the
 * return button replaces the video and exit buttons. Each opened cell takes its reward from
 * TreasureChestManager by opening order and is queued, and Update plays its four-frame animation
 * one cell at a time. Coin rewards then fly to the CoinBar and are added and saved when that
 * sequence completes. Show calls Init, which regenerates the rewards and resets the phase.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class UI_TreasureChestPage : UIPageBase
{
	public static UI_TreasureChestPage instance;

	[SerializeField]
	GameObject page;

	[SerializeField]
	Sprite[] avatars;

	[SerializeField]
	Image avatar;

	[SerializeField]
	Button[] cellButtons;

	[SerializeField]
	Sprite[] skinBoxAnimFrames;

	[SerializeField]
	Sprite[] coinBoxAnimFrames;

	[SerializeField]
	GameObject topPanel;

	[SerializeField]
	GameObject chestCellsPanel;

	[SerializeField]
	GameObject keysPanel;

	[SerializeField]
	GameObject bottomOperationPanel;

	[SerializeField]
	Button videoADButton;

	[SerializeField]
	Button exitButton;

	[SerializeField]
	Button returnButton;

	[SerializeField]
	GameObject[] unlockKeys;

	[SerializeField]
	GameObject[] lockedKeys;

	[SerializeField]
	Sprite coinSprite;

	[SerializeField]
	Text msgTip;


	UI_FadeInFadeOut fifo;
	Queue<BTN_ANIM_ITEM> btnAnimQueue = new Queue<BTN_ANIM_ITEM>();

	/// <summary>
	/// Counts cells opened this session and selects the reward index, so the reward depends on how
	/// many cells were opened before, not on which cell was clicked.
	/// </summary>
	int curClickedBtnIdx;

	enum PHASE : int
	{
		USING_CHEST_KEYS = 0,
		USING_VIDEO_AD_KEYS_1 = 1,
		USING_VIDEO_AD_KEYS_2 = 2,
		DONE = 3,
	}

	PHASE curPhase;
	/// <summary>
	/// Keys left in the current phase; starts at the saved key count and becomes 3 after each
	/// successful video.
	/// </summary>
	int curPhaseKeyRemainingCount;

	class BTN_ANIM_ITEM
	{
		public TreasureChestManager.OUTPUT_TYPE type;
		public Button btn;
		public int param;
		public Sprite[] frames;
	}

	static float ANIM_INTERNAL = 0.01f;
	/// <summary>
	/// Countdown to the next animation frame; at most one frame advances per Update, so at 60 fps,
	/// where deltaTime exceeds 0.01, the animation advances on every rendered frame.
	/// </summary>
	float timer = ANIM_INTERNAL;

	BTN_ANIM_ITEM curAnimingItem;
	int curAnimingIdx;

	void Awake()
	{
		instance = this;
	}

	protected override void Start()
	{
		pageType = UIPageMgr.PAGE_TYPE.CHEST_BOX;

		base.Start();

		fifo = page.gameObject.transform.GetComponent<UI_FadeInFadeOut>();

		// Each listener captures its own button, which is passed through the shake to
		// DoOpeningBox.
		foreach (Button btn in cellButtons)
			btn.onClick.AddListener(() => { OnCellClick(btn); });

		exitButton.onClick.AddListener(() => { OnExitBtnClick(); });
		returnButton.onClick.AddListener(() => { OnReturnBtnClick(); });
		videoADButton.onClick.AddListener(() => { OnVideoADBtnClick(); });

		msgTip.gameObject.SetActive(false);
	}

	void OnExitBtnClick()
	{
		UI_NextLevelPage.instance.CheckNextPopUpItem(true);
	}

	void GotoNextLevel()
	{
		UI_NextLevelPage.instance.CheckNextPopUpItem(true);
	}

	void OnReturnBtnClick()
	{
		UI_NextLevelPage.instance.CheckNextPopUpItem(true);
	}

	void VideoADSucceeded()
	{
		AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.OPENBOX_GOT_KEYS);

		curPhaseKeyRemainingCount = 3;
		keysPanel.SetActive(true);
		bottomOperationPanel.SetActive(false);

		// Resets all three key icons to unlocked; unlockKeys and lockedKeys need at least three
		// entries.
		for (int i = 0; i < 3; i++)
		{
			unlockKeys[i].SetActive(true);
			lockedKeys[i].SetActive(false);
		}
	}

	void OnVideoADEvent(int result)
	{
		// 1 grants the keys, 0 is ignored, and any other result shows msgTip and leaves the page
		// 0.8 seconds later.
		if (result == 1)
		{
			VideoADSucceeded();
		}
		else if (result != 0)
		{
			msgTip.gameObject.SetActive(true);
			Invoke("OnReturnBtnClick", 0.8f);
		}
	}

	void OnVideoADBtnClick()
	{
		bool videoADStarted = VideoADHelper.instance.PlayRewardVideoAD((int result) =>
		{
			OnVideoADEvent(result);
		});

		// If the video could not start, the keys are granted anyway.
		if (!videoADStarted)
			VideoADSucceeded();
	}

	void DoOpeningBox(Button btn)
	{
		// A disabled Button marks a cell that is already open; this catches a repeat click whose
		// shake finishes after the first click has opened the cell.
		if (!btn.enabled)
			return;

		if (curPhaseKeyRemainingCount <= 0)
		{
			AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.OPENBOX_FAILED);
			return;
		}

		AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.OPENBOX_SUCCEED);

		btn.enabled = false;

		TreasureChestManager.BOX_ITEM box = TreasureChestManager.GetInstance().GetBoxItem(curClickedBtnIdx);
		BTN_ANIM_ITEM animItem = new BTN_ANIM_ITEM();

		animItem.btn = btn;
		animItem.frames = new Sprite[4];
		animItem.type = box.type;
		animItem.param = box.param;

		if (box.type == TreasureChestManager.OUTPUT_TYPE.COINS)
		{
			for (int j = 0; j < 4; j++)
			{
				animItem.frames[j] = coinBoxAnimFrames[j];
			}

			AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.OPENBOX_GOT_COINS);
		}
		else
		{
			AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.OPENBOX_GOT_SKIN);

			UI_HeroUnlockPage.instance.Show(box.param, "", "", 1);

			for (int j = 0; j < 4; j++)
			{
				animItem.frames[j] = skinBoxAnimFrames[j];
			}
		}

		btnAnimQueue.Enqueue(animItem);

		curClickedBtnIdx++;
		curPhaseKeyRemainingCount--;

		// Only this phase spends and saves chest keys; video keys exist only in
		// curPhaseKeyRemainingCount.
		if (curPhase == PHASE.USING_CHEST_KEYS)
		{
			Data_Game.instance.ReduceKey(1);
			Data_Game.instance.SaveData();
		}

		// Marks used key icons: with three keys, after the first open the remaining count is 2 and
		// icon 0 turns locked; while more than three keys remain, the loop does not run.
		for (int i = 0; i < 3 - curPhaseKeyRemainingCount; i++)
		{
			unlockKeys[i].SetActive(false);
			lockedKeys[i].SetActive(true);
		}

		// An empty phase moves on: chest keys lead to the first video round, the first round to
		// the second, and the second to DONE, which hides the video and exit buttons and shows
		// return.
		if (curPhaseKeyRemainingCount <= 0)
		{
			switch (curPhase)
			{
				case PHASE.USING_CHEST_KEYS:
					keysPanel.SetActive(false);
					bottomOperationPanel.SetActive(true);
					curPhase = PHASE.USING_VIDEO_AD_KEYS_1;
					break;

				case PHASE.USING_VIDEO_AD_KEYS_1:
					keysPanel.SetActive(false);
					bottomOperationPanel.SetActive(true);
					curPhase = PHASE.USING_VIDEO_AD_KEYS_2;
					break;

				case PHASE.USING_VIDEO_AD_KEYS_2:
					keysPanel.SetActive(false);
					bottomOperationPanel.SetActive(true);

					videoADButton.gameObject.SetActive(false);
					exitButton.gameObject.SetActive(false);
					returnButton.gameObject.SetActive(true);

					curPhase = PHASE.DONE;
					break;
			}
		}
	}

	void OnCellClick(Button btn)
	{
		// The cell opens only after its 0.2 second shake completes.
		btn.image.rectTransform.DOShakePosition(0.2f, 20).onComplete = () =>
		{
			DoOpeningBox(btn);
		};
	}

	void PlayFlyingCoinsSFX()
	{
		AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.OPENBOX_FLYING_COINS);
	}

	void DoGotCoinsAnim(Button btn, int coinsCount)
	{
		GameObject anims = CommonHelper.FindObject(btn.gameObject, "Anims");
		if (null == anims)
			return;

		anims.SetActive(true);

		Image[] coins = anims.GetComponentsInChildren<Image>();
		Sequence mysequence = DOTween.Sequence();

		foreach (Image img in coins)
		{
			float offX = Random.Range(-0.55f, 0.55f);
			float offY = Random.Range(0.5f, 1f);
			float timeInterval = Random.Range(0.2f, 0.5f);
			var itemTween = img.rectTransform.DOMove(new Vector2(img.transform.position.x + offX, img.transform.position.y - offY), timeInterval);
			itemTween.SetEase(Ease.InBounce);
			itemTween.onComplete = () =>
			{
				img.rectTransform.DOShakePosition(0.1f, 25);
			};

			mysequence.Join(itemTween);
		}

		mysequence.AppendInterval(0.7f);

		var coinBar = GameObject.Find("CoinBar").GetComponent<Image>();
		foreach (Image img in coins)
		{
			float timeInterval = Random.Range(0.2f, 0.6f);
			var itemTween = img.rectTransform.DOMove(new Vector3(coinBar.rectTransform.position.x, coinBar.rectTransform.position.y, coinBar.rectTransform.position.z), timeInterval);
			// The guard keeps a single repeating coin sound while several coins are set to fly;
			// onComplete cancels it.
			if (!IsInvoking("PlayFlyingCoinsSFX"))
				InvokeRepeating("PlayFlyingCoinsSFX", 0.25f, 0.18f);
			itemTween.SetEase(Ease.InCubic);
			mysequence.Join(itemTween);
		}

		mysequence.onComplete = () =>
		{
			CancelInvoke("PlayFlyingCoinsSFX");

			// Coins are credited and saved only when the whole sequence completes.
			int curCoins = Data_Game.instance.AddCoins(coinsCount);
			UI_HUD.instance.SetCoins(curCoins, false);
			Data_Game.instance.SaveData();

			btn.image.sprite = coinSprite;
			btn.image.SetNativeSize();
			btn.image.rectTransform.position = new Vector3(btn.image.rectTransform.position.x, btn.image.rectTransform.position.y - 0.3f, btn.image.rectTransform.position.z);

			var coinText = btn.gameObject.transform.parent.Find("CoinText").GetComponent<Text>();
			if (coinText)
				coinText.text = coinsCount.ToString();

			anims.SetActive(false);
		};
	}

	void Update()
	{
		if (curAnimingItem != null)
		{
			// Past the last frame, a coin item starts the flying-coins animation; the slot is then
			// freed, so the next queued item is taken in this same Update.
			if (curAnimingIdx >= curAnimingItem.frames.Length)
			{
				if (curAnimingItem.type == TreasureChestManager.OUTPUT_TYPE.COINS)
				{
					DoGotCoinsAnim(curAnimingItem.btn, curAnimingItem.param);
				}

				curAnimingItem = null;
			}
			else
			{
				timer -= Time.deltaTime;
				if (timer <= 0)
				{
					timer = ANIM_INTERNAL;
					curAnimingItem.btn.image.sprite = curAnimingItem.frames[curAnimingIdx];
					curAnimingItem.btn.image.SetNativeSize();
					curAnimingIdx++;
				}
			}
		}

		if (curAnimingItem == null && btnAnimQueue.Count > 0)
		{
			curAnimingItem = btnAnimQueue.Dequeue();
			curAnimingIdx = 0;
			timer = ANIM_INTERNAL;
		}
	}

	void Init()
	{
		TreasureChestManager.GetInstance().GenerateBoxOuput();

		Sprite sprite = Resources.Load<Sprite>("skins/" + TreasureChestManager.GetInstance().GetBestRewardsSkinId() + "_3");
		avatar.sprite = sprite;
		avatar.SetNativeSize();

		curClickedBtnIdx = 0;
		foreach (Button btn in cellButtons)
			btn.enabled = true;

		curPhase = PHASE.USING_CHEST_KEYS;
		// The chest phase begins with however many keys are saved.
		curPhaseKeyRemainingCount = Data_Game.instance.GetCurKeyCount();

		Data_Game.instance.SetCurOpenTreasureChestTimes(Data_Game.instance.GetCurOpenTreasureChestTimes() + 1);
	}

	public override void Show()
	{
		fifo.UI_FadeIn_Event(true);

		page.SetActive(true);

		UI_HUD.instance.ShowHUD(true, false, false, false, false);

		Init();
	}

	public override void Hide()
	{
		fifo.UI_FadeOut_Event(false);

	
		UI_HUD.instance.HideHUD();
	}

	public void HeroUnlocked(int heroId)
	{
		// Resets the saved open-times counter to 1 while at most five cells have been opened.
		if (curClickedBtnIdx <= 5)
			Data_Game.instance.SetCurOpenTreasureChestTimes(1);
	}
}
