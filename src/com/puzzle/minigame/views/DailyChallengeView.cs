/*
 * Builds the daily challenge screen: a vertical list with one cell per challenge day, each holding
 * a row of level buttons, plus a running total of cleared levels. InitView finds the scene nodes,
 * records the login day and calls UpdateScrollDayChapter, which destroys and recreates every cell
 * after unlocking and saving the days before the current one. The current day's cell runs a
 * once-a-second countdown whose callback re-reads the login day and rebuilds the whole list when a
 * new day appears. Clicking an unlocked level stores its global index on the user model and
 * switches to the game view in challenge mode.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.tools;
using com.puzzle.minigame.model;
using com.puzzle.minigame.framework.view;
using System.Collections.Generic;
using com.puzzle.minigame.framework.models;

namespace com.puzzle.minigame.views
{
	public class DailyChallengeView : BaseView<DailyChallengeView>
	{

		public DailyChallengeView ()
		{
				
		}

		public override ViewType View { 
			get {
				return ViewType.DailyChallengeView;
			}
		}

		Transform _viewRoot;
		Transform _challengeDays;
		GridLayoutGroup _layoutGroup;
		int DayLevelButtonIndex;
		/// <summary>
		/// Day indices already shown, from 0 up to the login day; the countdown checks it to spot a
		/// newly reached day.
		/// </summary>
		List<int> _dayList;
		/// <summary>
		/// Zero-based index of today's challenge day, taken from the login day count and refreshed
		/// on every countdown tick.
		/// </summary>
		int _currentDay;
		Text _totalNumText;
		Text _dayLevelText;
		GameObject _dayChallenge;
		GameObject _dayLevelBtn;
		Sprite _starIcon;
		Sprite _noStarIcon;
		/// <summary>
		/// Loads the day cell and level button prefabs and the filled and empty star sprites once,
		/// before InitView uses them.
		/// </summary>
		public override void OnCreateInstance ()
		{
			_dayChallenge = Resources.Load ("prefabs/others/Day") as GameObject;
			_dayLevelBtn = Resources.Load ("prefabs/others/DayLevelBtn") as GameObject;
			_starIcon = PoolManager.instance.LoadSprite ("views/chapter", "12");
			_noStarIcon = PoolManager.instance.LoadSprite ("views/chapter", "11");
		}

		protected override void InitView ()
		{
			PopView ();
			_dayList = new List<int> ();
			// Must be set before the list is built, since it decides which days unlock, which are
			// dimmed and which one gets the countdown.
			_currentDay = Utils.GetLoginDays ();
			_viewRoot = GameObject.Find ("DailyChallengeView_ui").transform;
			_challengeDays = GameObject.Find ("DailyChallenges/DailyPage/DalilyChallengeDays").transform;
			_layoutGroup = _challengeDays.GetComponent<GridLayoutGroup> ();
			_viewRoot.Find ("DailyChallengeBackBtn").GetComponent<Button> ().onClick.AddListener (BackToMainViewClick);

			_viewRoot.Find ("ViewText").GetComponent<Text> ().text = Assets.SimpleLocalization.LocalizationManager.Localize ("DailyChallenge.DailyChallenge");
			_totalNumText = _viewRoot.Find ("TotalNumText").GetComponent<Text> ();
			UpdateTopicText();
			InitDayChapterList ();
			UpdateScrollDayChapter ();
			MonoSingleton<StatisticsTools>.instance.OnHandleDailyChallengeGA(DailyChallengeEnterType.selectLevel);
		}

		void BackToMainViewClick()
		{
			CloseView ();
            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.MainView);
		}

		void InitDayChapterList()
		{			
			// Inclusive bound: login day 3 records 0, 1, 2 and 3.
			for (int i = 0; i <= _currentDay; i++)
				_dayList.Add (i);
		}

		void UpdateScrollDayChapter()
		{
			// Clear the list
			for (int i = _challengeDays.childCount - 1; i >= 0; i--)
				DestroyImmediate (_challengeDays.GetChild (i).gameObject);

			// Stop the running countdown if there is one
			StopAllCoroutines ();
			// Calculate and set the size of the parent height
			float allHeight = _layoutGroup.cellSize.y + _layoutGroup.padding.top + _layoutGroup.padding.bottom;
			// Each day takes one cell height plus top and bottom padding; with cell 200 and
			// padding 10 and 10, 30 days give a height of 30 × 220 = 6600.
			Vector2 parentOriSize = _challengeDays.GetComponent<RectTransform> ().sizeDelta;

			for (int i = 0; i < CSVTools.getTotalDailyNumber; i++) {
				//each element setting as a topic cell
				if (i < _currentDay) {
					// Days before today are unlocked in the user data and written to file on every
					// rebuild, before their cell is created; today itself is not unlocked here.
					Unlock (i);
				}

				CreateDayChapter (i);
			}
			_challengeDays.GetComponent<RectTransform> ().sizeDelta = new Vector2 (parentOriSize.x, CSVTools.getTotalDailyNumber * allHeight);
			// Shifts the content down by half its height, e.g. y = -3300 for a height of 6600.
			_challengeDays.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero + _challengeDays.GetComponent<RectTransform> ().sizeDelta * new Vector2 (0, -0.5f);
		}
		void CreateDayChapter(int day)
		{
			var child = GameObject.Instantiate (_dayChallenge);
			child.SetActive (true);
			child.name = "Day" + day;
			child.transform.SetParent (_challengeDays);
			child.transform.localPosition = Vector3.zero;
			child.transform.localScale = Vector2.one;

			// Days after the current one are drawn half transparent.
			if (day > _currentDay) {
				child.GetComponent<Image> ().color = new Color (1, 1, 1, 0.5f);
			}
			Debug.Log ("currrentDay:" + day);
			Text dayText = child.transform.Find ("DayNumText").GetComponent<Text> ();
			Text dayLevelText = child.transform.Find ("DayLevelNumText").GetComponent<Text> ();
			Text countDownText = child.transform.Find ("CountDownText").GetComponent<Text> ();
			Text unlockText = child.transform.Find ("UnlockinText").GetComponent<Text> ();
			dayText.text = (day + 1).ToString ();
			// Shows cleared over total levels for the day, such as 2/4; the call also refreshes
			// the header total.
			UpdateDayChapterText (dayLevelText, day);
			dayLevelText.gameObject.SetActive (true);
			countDownText.gameObject.SetActive (false);
			unlockText.gameObject.SetActive (false);
			// Today's cell swaps the cleared count for the countdown and unlock labels.
			if (day == _currentDay)
			{
				dayLevelText.gameObject.SetActive (false);
				countDownText.gameObject.SetActive (true);
				unlockText.gameObject.SetActive (true);
				CountDown (remainTime => {
					if (countDownText != null)
					{
						// Fields are not zero padded: 1 hour 5 minutes 3 seconds shows as 1:5:3,
						// and TotalHours folds whole days into the hour figure.
						countDownText.text = (int)remainTime.TotalHours + ":" + remainTime.Minutes + ":" + remainTime.Seconds;
					}
					// When the login day advances, it is recorded and the list rebuilt; the
					// rebuild's StopAllCoroutines ends this countdown and the new current day's
					// cell starts a fresh one.
					_currentDay = Utils.GetLoginDays ();
					if (!_dayList.Contains (_currentDay))
					{
						_dayList.Add (_currentDay);
						UpdateScrollDayChapter ();
					}
				});
			}

			CreateButtons (child.transform, day);
		}
		void CreateButtons(Transform content, int dayIndex)
		{
			Transform buttonParent = content.Find ("DayLevels").transform;
			for (int i = 0; i < Utils.LevelsInDay; i++) {
				GameObject newButton = GameObject.Instantiate (_dayLevelBtn);
				newButton.name = "DayLevelBtn" + i;
				newButton.transform.SetParent (buttonParent);
				newButton.transform.localScale = Vector2.one;
				UpdateDayLevelBtn (newButton.transform, dayIndex, i);
			}
		}

		void EnterGame()
		{
			CloseView ();
			// This flag tells the game view the run is a challenge level.
			Model<MyUserData>.Instance.isChallenge = true;
            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.CuttingGame);
		}
		void Unlock(int dayIndex)
		{
			// Marks the day unlocked in the challenge data, saves through CSVTools and refreshes
			// the header total.
			Model<MyUserData>.Instance.GetUserChallengeChapterData ().UnLockDay (dayIndex, true);
			MonoSingleton<CSVTools>.instance.WriteFile ();
			UpdateTopicText ();
		}
		void UpdateDayChapterText(Text text, int day)
		{
			int clearNumber = Model<MyUserData>.Instance.GetUserChallengeChapterData ().GetClearedDayLevelNum(day);
			text.text = clearNumber.ToString () + "/" + Utils.LevelsInDay;
			UpdateTopicText ();
		}
		void UpdateTopicText()
		{
			int clearNumber = Model<MyUserData>.Instance.GetUserChallengeChapterData ().GetTotalClearedDayLevelNum ();
			// Header shows cleared levels across all days over the challenge level count from
			// CSVTools.
			_totalNumText.text = clearNumber.ToString () + "/" + CSVTools.totalChallengeLevelCount.ToString ();
		}
		void UpdateDayLevelBtn(Transform button, int dayIndex, int thisDayIndex)
		{

			// Global level index: with 4 levels per day, day 2 level 1 gives 1 + 2 × 4 = 9; it
			// keys both the stars and the level the game loads.
			int btnIndex = thisDayIndex + dayIndex * Utils.LevelsInDay;
			//用户权限
			if (thisDayIndex >= 2)
			{
				// Levels from the third onward show the VIP background, and a click from a user
				// who is neither VIP nor unlocked opens the subscription view at the daily
				// challenge position and logs that showing.
				button.transform.Find("DayLevelBgVIP").gameObject.SetActive(true);
				button.GetComponent<Button>().onClick.AddListener(() =>
				{
                    if (!Model<MyUserData>.Instance.IsVip && !Model<MyUserData>.Instance.IsUnlockUser)
					{
                        BaseView<SubscriptionView>.instance.subViewPostionType = SubViewPostionType.dailychallenge;
						BaseView<SubscriptionView>.instance.IsClick = true;
                        CSharpSingletion<EventManager>.Instance.OpenView(ViewType.SubscriptionView);
                        MonoSingleton<StatisticsTools>.instance.OnHandleSubscriptionViewGA(SubViewType.sub1, SubViewOperationType.show, SubViewPostionType.dailychallenge, 0);
                        return;
					}
				});
			}
			//解锁
			if (Utils.CheckUnlockChallengeChapter (dayIndex, thisDayIndex) == true)
			{
				button.transform.Find ("Lock").gameObject.SetActive (false);
				Text levelText = button.transform.Find ("LevelNumText").GetComponent<Text> ();
				levelText.text = (thisDayIndex + 1).ToString ();
				Button btn =  button.GetComponent<Button> ();
				// Drops the VIP listener added above, so the listener below, which repeats that
				// check, is the only one left.
				btn.onClick.RemoveAllListeners ();
				btn.onClick.AddListener (() => {
					if (thisDayIndex >= 2 && !Model<MyUserData>.Instance.IsVip && !Model<MyUserData>.Instance.IsUnlockUser)
					{
                        BaseView<SubscriptionView>.instance.subViewPostionType = SubViewPostionType.dailychallenge;
						BaseView<SubscriptionView>.instance.IsClick = true;
                        CSharpSingletion<EventManager>.Instance.OpenView(ViewType.SubscriptionView);
                        MonoSingleton<StatisticsTools>.instance.OnHandleSubscriptionViewGA(SubViewType.sub1, SubViewOperationType.show, SubViewPostionType.dailychallenge, 0);
                        return;
					}
					Model<MyUserData>.Instance.UserNowChallengeChapterIndex = btnIndex;
					EnterGame ();
				});

				//set level stars stand by
				int stars = Model<MyUserData> .Instance.GetUserChallengeStars (btnIndex);
				// Stars are drawn only for unlocked levels; locked buttons keep the prefab's look.
				SetStar (button.transform, stars, thisDayIndex);
			}
		}
		void SetStar(Transform parent, int count, int thisDayIndex )
		{
			// A count of zero or less leaves all star images as the prefab has them.
			if (count <= 0)
				return;
			int star = 1;
			// Stars 1 through count get the filled sprite and the next loop gives the rest up to
			// three the empty one: count 2 fills Star01 and Star02 and empties Star03. Each pass
			// also shows the plain background for the first two levels or hides the VIP label for
			// later ones.
			for (; star <= count; star++) {
				if (thisDayIndex < 2 && thisDayIndex >=0) {
					parent.transform.Find ("DayLevelBg").gameObject.SetActive (true);

				} else if (thisDayIndex >= 2) {
					parent.transform.Find ("DayLevelBgVIP/Text").gameObject.SetActive (false);
				}
				parent.Find ("Star0" + star.ToString()).gameObject.SetActive (true);
				parent.Find ("Star0" + star.ToString ()).GetComponent<Image> ().sprite = _starIcon;
			}

			for (; star <= 3; star++) {
				if (thisDayIndex < 2 && thisDayIndex >=0) {
					parent.transform.Find ("DayLevelBg").gameObject.SetActive (true);

				} else if (thisDayIndex >= 2) {
					parent.transform.Find ("DayLevelBgVIP/Text").gameObject.SetActive (false);
				}
				parent.Find ("Star0"+star.ToString()).gameObject.SetActive (true);
				parent.Find ("Star0"+star.ToString()).GetComponent<Image> ().sprite = _noStarIcon;
			}
		}
		public override void CloseView()
		{
			base.CloseView();
            // Every close logs a close event, whether leaving for the main view or the game.
            MonoSingleton<StatisticsTools>.instance.OnHandleDailyChallengeGA(DailyChallengeEnterType.close);
		}


        /// <summary>
        /// The callback runs once a second with the time left for the current day.
        /// </summary>
        public void CountDown(System.Action<TimeSpan> timeCallBack)
		{
			StartCoroutine(ICountDown(timeCallBack));
		}

        /// <summary>
        /// Ticks once a second forever in one coroutine; it only stops through
        /// StopAllCoroutines (also from a rebuild inside the tick) or when the object goes away.
        /// </summary>
        IEnumerator ICountDown(System.Action<TimeSpan> timeCallBack)
		{
			while (true)
			{
				yield return new WaitForSeconds(1f);
				if (timeCallBack != null)
				{
					// Reads _currentDay on each tick, so after it changes the remaining time
					// follows the new day.
					timeCallBack(Utils.GetRemainTime(_currentDay));
				}
			}
		}
	}
}
