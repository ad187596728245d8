/*
 * Runs the slicing game screen as a Unity view. InitView builds the hint, slice and state
 * controllers, picks a hint handler from config and keeps the shared CuttingGameData model in
 * Preparing until the entry mask callback switches it to Playing. While the state is Playing,
 * Update turns mouse presses into slice start and finish calls, and FixedUpdate drives the
 * line-limit logic. Victory arrives through NewEventManager.OnGetTarget and runs a coroutine that
 * plays the exit mask and then opens the result views. Restart, return and menu paths close the
 * view, clear scene objects and reset failure counts, and CloseView nulls the controllers, which
 * the per-frame methods check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using Spine.Unity.AttachmentTools;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.controllers;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.game;
using com.puzzle.minigame.Models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using com.puzzle.minigame.tools;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace com.puzzle.minigame.views {
	/// <summary>
	/// 切割界面
	/// </summary>
	public class CuttingGame : framework.view.BaseView<CuttingGame> {

		#region VARIABLES

		/// <summary>
		/// Filled in InitLocalVariable from Simple/Star1 to Simple/Star3, so index 0 is Star1;
		/// UpdateCurrentStars plays effects on these from the front.
		/// </summary>
		private Image[] _stars = null;
		private Image _evaluateFillBar = null;

		public CuttingGameHintCtr HintCtr;
		public CuttingGameSliceCtr SliceCtr;
		/// <summary>
		/// Chosen once in InitView: a HintCoin config value of -1 selects OldHintSystem, and any
		/// other value selects HintWithCoinSystem.
		/// </summary>
		public AHintHandler m_hintHandler;

		#endregion

		#region CUSTOM_UNITY_FUNCTIONS

		public override ViewType View => ViewType.CuttingGame;
		/// <summary>
		/// Created in InitView and set to null in CloseView, so any use after closing sees null.
		/// </summary>
		public CuttingGameStateCtr StateCtr { get; private set; }

		private void OnEnable()
		{
			// The subscription lasts only while the component is enabled, and OnDisable removes
			// it, so repeated enables leave just one handler. Each raise of OnGetTarget starts its
			// own completion coroutine.
			NewEventManager.OnGetTarget += OnVictor;
		}
		private void OnDisable()
		{
			NewEventManager.OnGetTarget -= OnVictor;
		}
		#region INPUT EVENTS

		//鼠标按下事件的回调
		private void Update() {
			// Input is ignored outside Playing, which covers the time from InitView until the mask
			// entry callback and the time after a victory begins.
			if (Model<CuttingGameData>.Instance.PlayState != PlayState.Playing)
				return;
			if (Input.GetMouseButtonDown(0)) {
				if (!isOpenView || null == SliceCtr)
					return;
				// SliceDown records whether a slice really started. TryStartDrawSlice is told
				// whether the pointer is over a UI Button and whether it is over a game item, and
				// IsOverGameItem returns false.
				Model<CuttingGameData>.Instance.SliceDown = SliceCtr.TryStartDrawSlice(IsPointerOverUiObject<UnityEngine.UI.Button>(), IsOverGameItem());
			}
            // A release finishes a slice only when the matching press set SliceDown, so a press
            // that started no slice leads to no FinishDrawSlice call.
            if (Input.GetMouseButtonUp(0) && Model<CuttingGameData>.Instance.SliceDown) {
				if (!isOpenView || null == SliceCtr)
					return;
				Model<CuttingGameData>.Instance.SliceDown = false;
                SliceCtr.FinishDrawSlice();
			}
		}

		#endregion

		/// <summary>
		/// Runs on the physics step and checks isOpenView and SliceCtr because CloseView nulls the
		/// controller while the component can still be ticking.
		/// </summary>
		private void FixedUpdate() {
			if (isOpenView && null != SliceCtr)
				SliceCtr.UpdateLineLimitLogic();
		}

		#endregion

		public void OnSliceEnd(List<Vector2D> points, bool result) {
			// ToList stores a new list, so later changes to the caller's list do not reach the
			// stored slice points.
			Model<CuttingGameData>.Instance.CurSlicePoints2D = points.ToList();
			// Only a successful slice adds a cut to CountCutManager and notifies the hint
			// controller.
			if (result)
			{
				CSharpSingletion<CountCutManager>.Instance.AddCut();
				HintCtr.OnDrawUsableSlice();
			}
		}

		//初始化界面
		protected override void InitView() {
			//设置界面.
			HintCtr = new CuttingGameHintCtr(this);
			SliceCtr = new CuttingGameSliceCtr(this);
			StateCtr = new CuttingGameStateCtr(this);

			// The hint handler type depends only on this config value at view creation.
			if (ConfigSettings.Configs.instance.gameSetting.HintCoin == -1)
			{
				m_hintHandler = new OldHintSystem();
			}else
			{
				m_hintHandler = new HintWithCoinSystem();
			}


			// The model is reset before the statistics call, which writes IsFirstEnterThisChapter
			// into it.
			Model<CuttingGameData>.Instance.ResetParam(true);
			MonoSingleton<AudioManager>.instance.StopEffectMusic("Sfx_beach");
			
			StatisticsOnEnterGame();

			InitLocalVariable();
			InitLocalUiListener();

			// HintAd stays hidden while the level loads, then the ready callback shows it again
			// and hands its RewardButton to the hint handler.
			FindFirst("HintAd").gameObject.SetActive(false);

			Model<CuttingGameData>.Instance.PlayState = PlayState.Preparing;

			// The slicer is off during Preparing and is turned on in the same callback that sets
			// Playing.
			Slicer2DController.instance.enabled = false;
			InitGameAfterGameReady(() => {
				Model<CuttingGameData>.Instance.PlayState = PlayState.Playing;
				Slicer2DController.instance.enabled = true;
				// Subscribed once the game is ready and removed in CloseView.
				NewEventManager.OnCountChangeEvent += UpdateSliceTimesUi;

				AdaptScaleFunction();

				FindFirst("HintAd").gameObject.SetActive(true);
				m_hintHandler.SetHintState(FindFirst("HintAd").GetComponent<RewardButton>());
				HintCtr.CheckNoviceGuide();
			});
		}

		private void StatisticsOnEnterGame()
		{
			if (Model<MyUserData>.Instance.isChallenge)
			{
				MonoSingleton<StatisticsTools>.instance.OnHandleDailyChallengeEnterGameGA(GameEvent.Enter, Model<MyUserData>.Instance.UserNowChallengeChapterIndex);
			}else
			{
				MonoSingleton<StatisticsTools>.instance.OnGameEvent(GameEvent.Enter);
				// OnEnterGame returns a flag for the current chapter index, stored as
				// IsFirstEnterThisChapter; when it is true an extra first-time enter event is
				// sent.
				Model<CuttingGameData>.Instance.IsFirstEnterThisChapter = Model<MyUserData>.Instance.GetUserChapterData().OnEnterGame(Model<MyUserData>.Instance.UserNowChapterIndex);
				if (Model<CuttingGameData>.Instance.IsFirstEnterThisChapter)
				{
					MonoSingleton<StatisticsTools>.instance.OnFirstGameEvent(GameEvent.Enter);
				}
			}
		}

		private void InitLocalVariable() {
			var image_list = new List<Image>();
			// i runs from 1 to 3, giving the paths Simple/Star1, Simple/Star2 and Simple/Star3 in
			// array order.
			for (int i = 1; i <= 3; i++) {
				image_list.Add(FindFirst("Simple/Star" + i).GetComponent<Image>());
			}
			_stars = image_list.ToArray();
			_evaluateFillBar = FindFirst("Progress/Simple/Fill").GetComponent<Image>();
		}

		//界面组件
		private void InitLocalUiListener() {
			FindFirst("pause_btn").GetComponent<Button>().onClick.AddListener(PauseFunction);
            FindFirst("GameGoldBtn").GetComponent<Button>().onClick.AddListener(()=> { CSharpSingletion<EventManager>.Instance.OpenView(ViewType.ShopView);});
			FindFirst("game_restart").GetComponent<Button>().onClick.AddListener(() => RestartFunction(true));
		}

		/// <summary>
		/// When ViewRoot is null or has no CuttingGameMask child, the callback never runs, and a
		/// game started from InitView then stays in Preparing.
		/// </summary>
		private void PlayMaskEnter(Action callback) {
			if (null == ViewRoot) return;
			var mask = ViewRoot.GetComponentInChildren<CuttingGameMask>();
			if (null != mask) {
				StageDirector.StartOpening(mask, callback);
			}
		}

		/// <summary>
		/// The callback runs only when a mask is found, and exitPosition is not passed to
		/// StartEnding.
		/// </summary>
		private void PlayMaskExit(Vector3 exitPosition, Action callback) {
			var mask = ViewRoot.GetComponentInChildren<CuttingGameMask>();
			if (null != mask) {
				StageDirector.StartEnding(mask, callback);
			}
		}

		//雪花效果的逻辑问题,不能常规开启者无雪效果
		private void ReactivateSnow() {
			// Finds the first active scene object with this name, turns it off, then turns on the
			// same-named child under ViewRoot.
			var snow = GameObject.Find("cuting_Snow");
			if (null == snow) {
				return;
			}
			//不能删除,删除的话,直接暴击
			snow.SetActive(false);
			ViewRoot.transform.Find("cuting_Snow").gameObject.SetActive(true);
		}

		public void ShowHintNotice() {
			m_hintHandler.ShowNotice();
		}

		//加载并开始游戏的具体操作(生成水果)
		private void InitGameAfterGameReady(Action callback) {
			//设置开局刀的特效
			KnifeEffectController.instance.UpdateKnife();
			StateCtr.ResetChapterConfig();
			MonoSingleton<CSVTools>.instance.WriteFile();
			PlayMaskEnter(callback);
		}

		/// <summary>
		/// BrokenHint stops every coroutine on this component and clears the hint state, and
		/// timeScale goes back to 1 whatever a pause left it at.
		/// </summary>
		public override void CloseView() {
			base.CloseView();
			HintCtr = null;
			SliceCtr = null;
			StateCtr = null;
			Time.timeScale = 1;
			BrokenHint();
			NewEventManager.OnCountChangeEvent -= UpdateSliceTimesUi;
		}

		//UI适配
		private void AdaptScaleFunction() {
			// These layout changes apply only when Adaptation.screenPer equals 2; each element is
			// moved only if it is found.
			if (Adaptation.screenPer == 2) {
				var pauseBtn = FindFirst("pause_btn");
				var restartBtn = FindFirst("game_restart");
				var goldBtn = FindFirst("GameGoldBtn");
				var hintBtn = FindFirst("HintAd");
				var hintNotice = FindFirst("HintNotice");
				var progress = FindFirst("Progress");
				var challenge = FindFirst("Challenge");
				var max = FindFirst("Challenge/Max");
				if (null != pauseBtn) {
					pauseBtn.localPosition = new Vector3(-284f, pauseBtn.localPosition.y);
				}
				if (null != restartBtn) {
					restartBtn.localPosition = new Vector3(-225f, restartBtn.localPosition.y);
				}
				if (null != goldBtn) {
					goldBtn.localPosition = new Vector3(245f, goldBtn.localPosition.y);
				}
				if (null != hintBtn) {
					hintBtn.localPosition = new Vector3(229f, hintBtn.localPosition.y);
				}
				if (null != hintNotice) {
					hintNotice.localPosition = new Vector3(229f, hintNotice.localPosition.y);
				}
				if (null != progress) {
					progress.localScale = new Vector3(0.86f, 0.86f, 1f);
					var progressRect = progress.GetComponent<RectTransform>();
					if (null != progressRect) {
						progressRect.offsetMin = new Vector2(-20,0);
						progressRect.offsetMax = new Vector2(0,160);
					}
				}
				if (null != challenge) {
					var rectTransform = challenge.GetComponent<RectTransform>();
					if (null != rectTransform) {
						rectTransform.anchoredPosition = new Vector3(26, -113);
					}
				}
				if (null != max) {
					var rectTransform = max.GetComponent<RectTransform>();
					if (null != rectTransform) {
						rectTransform.anchoredPosition = new Vector3(52, 0);
					}
				}
			}
		}

		public void SwitchUiStyle() {
			// For chapters with the LimitLine limit, the star progress panel is swapped for the
			// Challenge panel, both level labels are moved to y 602, and the cut count is shown at
			// once.
			if (Model<CuttingGameData>.Instance.CheckIfContainLimitsType(ChapterConfig.PlayerLimit.LimitLine)) {
				FindFirst("Progress/Simple").gameObject.SetActive(false);
				FindFirst("Challenge").gameObject.SetActive(true);
				var position = FindFirst("L_Text").gameObject.transform.localPosition;
				position.y = 602f;
				FindFirst("L_Text").gameObject.transform.localPosition = position;
				position = FindFirst("LevelText").gameObject.transform.localPosition;
				position.y = 602f;
				FindFirst("LevelText").gameObject.transform.localPosition = position;
				UpdateSliceTimesUi();
			}
		}

		public void UpdateSliceTimesUi() {
			if (Model<CuttingGameData>.Instance.CheckIfContainLimitsType(ChapterConfig.PlayerLimit.LimitLine)) {
				Text curText = FindFirst("Challenge/SliceTimes").GetComponent<Text>();
				// Shows cuts as used over total; for example, CountBuffer 2 and TotalCount 5 give
				// "2/5".
				curText.text = CSharpSingletion<CountCutManager>.Instance.CountBuffer + "/" +
				               CSharpSingletion<CountCutManager>.Instance.TotalCount;
			}

			// The slice text effect plays only while CountCutManager reports cuts remaining.
			if (!CSharpSingletion<CountCutManager>.Instance.IsCutOver()) {
				SliceCtr.HandleSliceTextEffect(true);
			}
		}

		//0.2弹窗
		public void PopLimitOverWindow() {
			FindFirst("LimitScaleWindow").gameObject.SetActive(true);
			var restartBtn = FindFirst("LimitScaleWindow/Limited_GotIt_Button").gameObject.GetComponent<Button>();
			var closeBtn = FindFirst("LimitScaleWindow/Close_Limited_Button").gameObject.GetComponent<Button>();
			if (null != restartBtn) {
				// Old listeners are removed so a repeated popup does not restart the level or
				// close the window more than once.
				restartBtn.onClick.RemoveAllListeners();
				restartBtn.onClick.AddListener(() => RestartFunction(true));
				// Removing this one listener before adding it keeps a single close handler when
				// the window pops up again.
				closeBtn.onClick.RemoveListener(OnClosePopLimitWindow);
				closeBtn.onClick.AddListener(OnClosePopLimitWindow);
			}
		}
		
		public void OnClosePopLimitWindow()
		{
			FindFirst("LimitScaleWindow").gameObject.SetActive(false);
			// Logs the close with the normal chapter index, even in challenge mode.
			MonoSingleton<StatisticsTools>.instance.OnHandleMaxLimit(MaxLimitType.close,Model<MyUserData>.Instance.UserNowChapterIndex);
		}

		#region 通过描线计算分数的相关内容

		public void UpdateTexts() {
			GoldBtn.UpdateTexts();
			var chapterIndex = 0;
			if (Model<MyUserData>.Instance.isChallenge) {
				chapterIndex = Model<MyUserData>.Instance.UserNowChallengeChapterIndex;
			}
			else {
				chapterIndex = Model<MyUserData>.Instance.UserNowChapterIndex;
			}

			// The label is one-based: chapter index 0 is shown as "1". GameObject.Find searches
			// the whole scene, not only this view.
			GameObject.Find("LevelText").GetComponent<Text>().text = (chapterIndex + 1).ToString();
		}

		public void UpdateLineLimitUi(float curDrawLengthPercentOfLimit, int curStarNumber) {
			// The bar shows the remaining budget: if 0.25 of the limit is drawn, fillAmount
			// becomes 0.75.
			_evaluateFillBar.fillAmount = 1 - curDrawLengthPercentOfLimit;
			UpdateCurrentStars(curStarNumber);
		}

		public void OnInkOver() {
			RedBarShake();
		}

		private void RedBarShake() {
			var bar = FindFirst("Simple/bar_red");
			bar.gameObject.SetActive(true);
		}

		#endregion

		private void UpdateCurrentStars(int starScore) {
			// Plays the effect on the first 3 - starScore stars: a score of 2 affects only
			// _stars[0], and a score of 3 affects none.
			for (int i = 0, n = 3- starScore; i < n; i++) {
				_stars[i].GetComponent<IEffectBase>().Play(true);
			}
		}

		public void CreateBoundary() {
			// The prefab from PoolManager is used as a template, and the instantiated copy is
			// registered with CutGameGit so that DestroySceneAllThings removes it.
			GameObject boundary = MonoSingleton<PoolManager>.instance.LoadPrefab<GameObject>("boundary/Boundary");
			boundary = Instantiate(boundary);
			MonoSingleton<CutGameGit>.instance.AddGoods(boundary);
		}



		private void ReEnterGame() {
            
			// Scene objects are cleared before the view closes, and a fresh CuttingGame is then
			// opened, which runs InitView again.
			MonoSingleton<CutGameGit>.instance.DestroySceneAllThings();
			CloseView();
			CSharpSingletion<EventManager>.Instance.OpenView(ViewType.CuttingGame);
			Time.timeScale = 1;
		}

		public void ComingSoon() {
			if (Model<MyUserData>.Instance.isChallenge) {
				// Steps the current challenge or normal chapter index back by one, resets that
				// chapter's fail count and returns to chapter selection.
				Model<MyUserData>.Instance.UserNowChallengeChapterIndex--;
				Model<CuttingGameData>.Instance.ResetFailTimesWithChapter(Model<MyUserData>.Instance.UserNowChallengeChapterIndex);
				ReturnChooseFunction();
			}else{
				Model<MyUserData>.Instance.UserNowChapterIndex--;
				Model<CuttingGameData>.Instance.ResetFailTimesWithChapter(Model<MyUserData>.Instance.UserNowChapterIndex);
				ReturnChooseFunction();
			}
		}

		public void KillCuttingGameActions() {
			// Rewinds every DOTween tween to its start, stops coroutines and hint state, then
			// finalises the model's time status.
			DOTween.RewindAll();
			BrokenHint();
			Model<CuttingGameData>.Instance.FinishTimeStatus();
		}

		private void BrokenHint() {
			StopAllCoroutines();
			Model<CuttingGameData>.Instance.InHintState = false;
		}

		#region BUTTON CLICKS

		//按钮逻辑事件列表...

		//返回选关界面
		public void ReturnChooseFunction() {
			CloseView();
			MonoSingleton<CutGameGit>.instance.DestroySceneAllThings();
			MonoSingleton<AudioManager>.instance.PlayEffectMusicLoop("Sfx_beach");
			// Opens the chooser that matches the mode and resets the fail count for that mode's
			// current chapter index.
			if (Model<MyUserData>.Instance.isChallenge) {
				CSharpSingletion<EventManager>.Instance.OpenView(ViewType.DailyChallengeView);
				Model<CuttingGameData>.Instance.ResetFailTimesWithChapter(Model<MyUserData>.Instance.UserNowChallengeChapterIndex);

			}else{
				CSharpSingletion<EventManager>.Instance.OpenView(ViewType.ChooseChapter);
				Model<CuttingGameData>.Instance.ResetFailTimesWithChapter(Model<MyUserData>.Instance.UserNowChapterIndex);

			}
		}

		//回到首页
		public void ToMainMenu() {
			CloseView();
			MonoSingleton<CutGameGit>.instance.DestroySceneAllThings();
			CSharpSingletion<EventManager>.Instance.OpenView(ViewType.MainView);
			MonoSingleton<AudioManager>.instance.PlayEffectMusicLoop("Sfx_beach");
			if (Model<MyUserData>.Instance.isChallenge) {
				Model<CuttingGameData>.Instance.ResetFailTimesWithChapter(Model<MyUserData>.Instance.UserNowChallengeChapterIndex);
			}else{
				Model<CuttingGameData>.Instance.ResetFailTimesWithChapter(Model<MyUserData>.Instance.UserNowChapterIndex);
			}
			// The challenge flag is cleared only after the fail-count reset, so that the reset
			// still uses the challenge index.
			Model<MyUserData>.Instance.isChallenge = false;
		}

		//暂停
		public void PauseFunction() {
			DebugTools.LogError("pause");
			if (!isOpenView) {
				DebugTools.LogError("you are try to call pause view by cutting game component,but cutting game scene now isn't active");
				return;
			}

			// Pause opens only while the view is open and play is in progress; otherwise an error
			// is logged and nothing opens.
			if (Model<CuttingGameData>.Instance.PlayState != PlayState.Playing) {
				DebugTools.LogError("you are try to call pause view by cutting game component,but cutting game is not playing");
				return;
			}
			CSharpSingletion<EventManager>.Instance.OpenView(ViewType.PauseView);
		}

		public void GameOver() {
			KillCuttingGameActions();
			// The restart waits 0.1 seconds and passes false, so CheckFailTimes is not called on
			// this path.
			Utils.DelayCall(() => {
				RestartFunction(false);
			}, 0.1f);
		}

		public void OnVictor(E_collisionType type, Vector3 position)
		{
			// The collision type is ignored; only the position is passed on.
			StartCoroutine(OnCompleteChapter(position));
		}

		private IEnumerator OnCompleteChapter(Vector3 postion)
		{
			// Setting Preparing blocks slice input during the outro, and the screenshot is taken
			// only outside challenge mode.
			Model<CuttingGameData>.Instance.PlayState = PlayState.Preparing;
			CSharpSingletion<EventManager>.Instance.CloseNotify(0.1f);
			if(!Model<MyUserData>.Instance.isChallenge){
				yield return MonoSingleton<CameraManager>.instance.SaveGameScreenShot();
			}
			PlayMaskExit(postion, () => {
				Model<CuttingGameData>.Instance.PlayState = PlayState.Victory;
				// LimitLine chapters open VictoryView directly. Chapters with the NULL limit first
				// show the Get3Star notification and open VictoryView when it closes. Any other
				// limit type only sets Victory here.
				if (Model<CuttingGameData>.Instance.CheckIfContainLimitsType(ChapterConfig.PlayerLimit.LimitLine)) {
					CSharpSingletion<EventManager>.Instance.OpenView(ViewType.VictoryView);
				} 
				else if (Model<CuttingGameData>.Instance.CheckIfContainLimitsType(ChapterConfig.PlayerLimit.NULL))
				{
					var notificationOpenArgs = new NotificationOpenArgs(NotificationViewOpenType.Get3Star);
					notificationOpenArgs.OnClose = () => {
						CSharpSingletion<EventManager>.Instance.OpenView(ViewType.VictoryView);
					};
					CSharpSingletion<EventManager>.Instance.OpenNotify(notificationOpenArgs);
				}
			});
		}

		//重新开始
		public void RestartFunction(bool isCheckFail = false) {
			if (!isOpenView) return;
			// 暂时接受和拥抱一下道具库存和失败逻辑的耦合性, 清库存和回退下个失败关卡的操作提前.
			if (isCheckFail) {
				// With isCheckFail, the state controller's fail-count handling runs before the
				// restart branch.
				StateCtr.CheckFailTimes();
			}

			// A call made while already in Fail reenters at once. Otherwise the state becomes
			// Fail, and the game reenters only when AdTools.OnFail returns false.
			if (Model<CuttingGameData>.Instance.PlayState == PlayState.Fail) {
				ReEnterGame();
				return;
			}
			Model<CuttingGameData>.Instance.PlayState = PlayState.Fail;
			if (!MonoSingleton<AdTools>.instance.OnFail()) {
				ReEnterGame();
			}
		}

		#endregion

		#region HandleMouseOverFruit

		private bool IsOverGameItem() {
			return false;
		}

		#endregion

		/// <summary>
		///     检查鼠标按下的是不是 UGUI 物体, <T> 表示要检查的物体身上的脚本类型
		/// </summary>
		public static bool IsPointerOverUiObject<T>() where T : MonoBehaviour {
			// Without an EventSystem the result is false. Otherwise every raycast hit under the
			// mouse is checked, and the result is true if any hit object has a T component.
			if (EventSystem.current == null) return false;
			var pointerEventData = new PointerEventData(EventSystem.current);
			pointerEventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			var results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(pointerEventData, results);
			foreach (var t in results)
				if (t.gameObject.GetComponent<T>()) return true;

			return false;
		}

		public bool PlayHintFingerAnimation() {
			// Returns false when no reward ad is ready or HintNotice is missing. Otherwise it
			// shows the notice and hides it 4 seconds later.
			if (!MonoSingleton<AdTools>.instance.IsRewardReady()) {
				return false;
			}

			var hintNotice = FindFirst("HintNotice");
			if (null == hintNotice) {
				return false;
			}
			hintNotice.gameObject.SetActive(true);

			Utils.DelayCall(HideFingerAnimation, 4f);
			return true;
		}

		public void HideFingerAnimation() {
			var hintNotice = FindFirst("HintNotice");
			if (null == hintNotice) {
				return;
			}
			hintNotice.gameObject.SetActive(false);
		}

		public GameObject GetBook()
        {
            // Looks up the "Book" transform under this view and returns its GameObject.
            return FindFirst("Book").gameObject;
        }
	}
}
