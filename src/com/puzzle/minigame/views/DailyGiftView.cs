/*
 * Shows the daily sign-in reward panel and grants one reward per sign-in from a fixed 28-entry
 * table. OnCreateInstance builds the table and an attendance helper seeded with history saved in
 * PlayerPrefs. InitView closes at once on a first login, while the first-login flag is set, or
 * when the helper returns no result for today. Otherwise the grid cells are labelled, the current
 * index highlighted, and the sign and video buttons both start TrySign, which grants the reward
 * once, doubling coins on the video path. The updated history is saved back and the view closes a
 * second later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.DailyAttendance;
using UnityEngine;
using UnityEngine.UI;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.views;
using com.puzzle.minigame.model;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.tools;
using com.puzzle.minigame.framework.models;

namespace com.puzzle.minigame.views
{
	public class DailyGiftView : BaseView<DailyGiftView>
	{
		public override ViewType View
		{
			get { return ViewType.DailyGiftView; }
		}

		/// <summary>
		/// Stored as 1 on a first login; while set, InitView closes without signing, and this class
		/// never clears it.
		/// </summary>
		private const string NEW_USER_NOT_OPOEN = "newUserNotOpen";

		private SignResultInfo _result;
		private DailyAttendanceTools _tools;

		private Text _VideoText;
		private Text _SignText;
		private Transform _videoNode;
		private Transform _signNode;

		private bool _alreadySign;

		private List<SignBonus> _signBonus;
		private List<Node> _node;

		public override void OnDestroyInstance()
		{
		}

		public override void OnCreateInstance()
		{	
			// Four runs of seven entries: the first six of each give coins and the seventh gives
			// an item with no coins.
			_signBonus = new List<SignBonus>
			{
				new SignBonus(100, 0),
				new SignBonus(1000, 0),
				new SignBonus(150, 0),
				new SignBonus(200, 0),
				new SignBonus(250, 0),
				new SignBonus(300, 0),
				new SignBonus(0, 20004),
				new SignBonus(100, 0),
				new SignBonus(1000, 0),
				new SignBonus(150, 0),
				new SignBonus(200, 0),
				new SignBonus(250, 0),
				new SignBonus(300, 0),
				new SignBonus(0, 20008),
				new SignBonus(100, 0),
				new SignBonus(1000, 0),
				new SignBonus(150, 0),
				new SignBonus(200, 0),
				new SignBonus(250, 0),
				new SignBonus(300, 0),
				new SignBonus(0, 20007),
				new SignBonus(100, 0),
				new SignBonus(1000, 0),
				new SignBonus(150, 0),
				new SignBonus(200, 0),
				new SignBonus(250, 0),
				new SignBonus(300, 0),
				new SignBonus(0, 20003)
			};
			// With nothing saved the history is null and is passed to the helper as is.
			_tools = new DailyAttendanceTools(_signBonus, LoadSignHistory(), SignType.IgnoreMissDay);
		}

		protected override void InitView()
		{
			//第一次登陆，则直接闭关
			if (Utils.IsFirstLogin())
			{
				PlayerPrefs.SetInt(NEW_USER_NOT_OPOEN, 1);
				CloseView();
				return;
			}

			if (PlayerPrefs.GetInt(NEW_USER_NOT_OPOEN, 0) == 1)
			{
                CloseView();
                return;
            }
            
			// Asks the helper for today's sign result; null means no reward is available now.
			_result = _tools.SignNow();
			if (_result == null)
			{
				NotGetSignBonus();
				return;
			}

			
			MonoSingleton<StatisticsTools>.instance.OnOpenView(ViewType.DailyGiftView);
			PopView();

			Transform root = GameObject.Find("DailyGiftView_ui").transform;
			root.Find("BackButton").GetComponent<Button>().onClick.AddListener(CloseView);
			_SignText = root.Find("BackGround/Sign/Text").GetComponent<Text>();
			_VideoText = root.Find("BackGround/VideoButton/VideoText").GetComponent<Text>();



			AdaptScaleFunction ();


			InitDailyGiftView();
			GoldBtn.UpdateTexts();

			_signNode = root.Find("BackGround/Sign");
			Button signButton = _signNode.GetComponent<Button>();
			signButton.onClick.AddListener(() => {
					// Started by name, so the string must keep matching the coroutine's method
					// name.
					StartCoroutine("TrySign", false);
			});

			_videoNode = root.Find("BackGround/VideoButton");
			RewardButton videoButton = _videoNode.GetComponent<RewardButton>();
			// Fires after the rewarded video and starts the same coroutine with doubling on.
			videoButton.CallBackReward = () => {
				StartCoroutine("TrySign", true);
			};
			UpdateSignText();
		}

		private void UpdateSignText()
		{
			int gold = _result.Bonus.CoinNumber;
			// Coin rewards show the normal and doubled amounts, e.g. +150 and +300; an item reward
			// shows Get, moves the sign button onto the video button's place and hides the video
			// option.
			if (gold > 0)
			{
				this._SignText.text = "+" + gold;
				this._VideoText.text = "+" + (gold * 2);
				_videoNode.gameObject.SetActive(true);
			}
			else
			if (Utils.GetItemData(_result.Bonus.ItemId) != null)
			{
				this._SignText.text = "Get";
				this._signNode.transform.position = this._videoNode.transform.position;
				this._videoNode.gameObject.SetActive(false);
			}
		}

		IEnumerator TrySign(bool videoDouble)
		{
			// Waits until the game reports ready before granting anything.
			yield return new WaitUntil(() => Root.GameReady);
			if (_result != null && !_alreadySign)
			{
				// Set before awarding so a second press on either button falls to the close branch
				// instead of paying twice.
				_alreadySign = true;
				if (videoDouble)
				{
					// Doubles the coin count inside the result itself, so the effect, the grant
					// and the logged result all see the doubled value; item-only rewards have zero
					// coins and stay as they are.
					_result.Bonus.CoinNumber *= 2;
				}
				this._videoNode.gameObject.SetActive(false);
				this._signNode.gameObject.SetActive(false);
				// Runs before AddItem so the gold effect starts from the balance before the reward
				// is added.
				UpdateSign(_result);
				AddItem(_result.Bonus);
				SaveSignInfo();
				MonoSingleton<CSVTools>.instance.WriteFile();
				MonoSingleton<StatisticsTools>.instance.OnSign(_result);
			}
			else
			{
				NotGetSignBonus();
			}
		}

		private void NotGetSignBonus()
		{
			CloseView();
		}

		private void AddItem(SignBonus bonus)
		{
			if (bonus.CoinNumber > 0)
			{
				Model<MyUserData>.Instance.AddGold(bonus.CoinNumber, null, null);
			}

			GameItem.BasicGameItemsData itemData = Utils.GetItemData(bonus.ItemId);
			if (itemData != null)
			{
				// Grants bonus.itemNumber of the item as a free gift credited to this view.
				Model<MyUserData>.Instance.AddItem(new ItemGetArgs(bonus.itemNumber, itemData, FromType.Free, ViewType.DailyGiftView, -1));
			}
		}

		private void SaveSignInfo()
		{
			string historyInfo = JsonTools.Serialize(_tools.SignHistory);
			// Save and load must use this exact key, trailing space included.
			PlayerPrefs.SetString("SignHistory ", historyInfo);
			PlayerPrefs.Save();
		}

		private DailyAttendanceInfoHistory LoadSignHistory()
		{
			string historyInfo = PlayerPrefs.GetString("SignHistory ", string.Empty);
			if (historyInfo == string.Empty)
			{
				return null;
			}
			return JsonTools.Deserialize<DailyAttendanceInfoHistory>(historyInfo);
		}

		private void InitDailyGiftView()
		{
			ViewRoot.SetActive(true);
			if (_node == null)
			{
				_node = new List<Node>();
				Transform rewardGrid = ViewRoot.transform.Find("BackGround/RewardPanel/RewardGrid");
				int i = 0;
				// Enumerating a Transform yields its direct children in order; the nth child takes
				// table entry n, so the grid must not have more children than the table has
				// entries.
				foreach (Transform trans in rewardGrid.transform)
				{
					if (trans == rewardGrid)
					{
						continue;
					}
					Node day = new Node(trans);
					_node.Add(day);

					SignBonus signBonus = _signBonus[i];
					string giftString;
					if (signBonus.CoinNumber > 0)
					{
						giftString = "+" + signBonus.CoinNumber;
					}
					else
					{
						giftString = string.Empty;
					}
					Sprite icon = Utils.GetItemIcon(signBonus.ItemId);
					// Day labels are one-based: the first child shows 1DAY.
					day.Init(++i, giftString, icon);
				}
			}

			UpdateLastSignInfo();
		}

		private void UpdateLastSignInfo()
		{
			// Maps the sign history onto a table index, given the table length of 28.
			UpdateUI(DailyAttendanceTools.TotalDay2BonusIndex(_tools.SignHistory, _signBonus.Count));
		}

		private void UpdateUI(int signDayIndex)
		{
			int i = 0;
			// With index 3, cells 0 to 2 are masked as claimed, cell 3 is marked today without
			// masks and the rest are cleared.
			for (; i <= signDayIndex; i++)
			{
				if (i == signDayIndex)
				{
					_node[i].SetMask(true, false);
				}
				else
				{
					_node[i].SetMask(false, true);
				}
			}
			for (; i < _node.Count; i++)
			{
				_node[i].Reset();
			}
		}

		private void UpdateSign(SignResultInfo info)
		{
			if (info == null)
			{
				return;
			}
			if (info.Bonus.CoinNumber > 0)
			{
				int beforeGold = Model<MyUserData>.Instance.Gold;
				int afterGold = beforeGold + info.Bonus.CoinNumber;
				var goldEffect = _node[info.BonusIndex].ButtonNode.gameObject.AddComponent<GoldAddEffect>();
				goldEffect.ShowEffect(beforeGold, afterGold, GoldBtn.GetInstanceInScene().textCompoent, null);
				// Both branches close the view after one second, invoked by method name.
				Invoke("CloseView", 1f);
			}
			else
			{
				Invoke("CloseView", 1f);
			}
			UpdateUI(info.BonusIndex);
			// Adds both masks to the cell UpdateUI just marked as today, showing its reward as
			// claimed.
			_node[info.BonusIndex].GetNow();
		}

		private void AdaptScaleFunction()
		{

			// Only this screen ratio value shrinks the reward panel to 90%.
			if (Adaptation.screenPer == 2)
			{
				Transform rewardGrid = GameObject.Find("DailyGiftView_ui/BackGround").transform.Find("RewardPanel");
				rewardGrid.transform.localScale = new Vector3(0.9f,0.9f,1);
			}

		}

		public override void CloseView()
		{
			// Every close, including the early ones from InitView, also fires the daily close
			// event.
			base.CloseView();
			//整合新动画太麻烦，直接做在这里
			NewEventManager.OnCloseDailyEvent.Invoke();
		}

		/// <summary>
		/// Wraps one reward grid cell: its day label, reward text and icon, the today marker and
		/// the two claimed masks.
		/// </summary>
		private class Node
		{
			public readonly Transform ButtonNode;
			private readonly Transform _giftMask;
			private readonly Transform _dayMask;
			private readonly Transform _today;

			private readonly Text _dayText;
			private readonly Text _giftText;
			private readonly Image _image;

			public Node(Transform node)
			{
				ButtonNode = node;
				_giftMask = node.Find("GiftMask");
				_dayMask = node.Find("DayImage/DayMask");
				_today = node.Find("Today");
				_dayText = node.Find("DayImage/DayText").GetComponent<Text>();
				_giftText = node.Find("GiftText").GetComponent<Text>();
				_image = node.Find("ItemImage").GetComponent<Image>();
			}

			public void Init(int day, string giftText, Sprite icon)
			{
	
				_dayText.text = day + "DAY";
				_giftText.text = giftText;
				if (null != icon)
				{
					_image.sprite = icon;
					// The icon keeps its sprite's native size scaled to 80%; a null icon leaves
					// the prefab image.
					_image.SetNativeSize();
					_image.transform.localScale = Vector3.one * 0.8f;
				}
			}

			public void GetNow()
			{
				_giftMask.gameObject.SetActive(true);
				_dayMask.gameObject.SetActive(true);
			}

			/// <summary>
			/// Shows or hides the today marker; alreadyGet turns both masks on but never turns them
			/// off.
			/// </summary>
			public void SetMask(bool today, bool alreadyGet = true)
			{
				_today.gameObject.SetActive(today);
				if (alreadyGet)
				{
					GetNow();
				}
			}

			public void Reset()
			{
				_today.gameObject.SetActive(false);
				_giftMask.gameObject.SetActive(false);
				_dayMask.gameObject.SetActive(false);
			}
		}
	}
}
