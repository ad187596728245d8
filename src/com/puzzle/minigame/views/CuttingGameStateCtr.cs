/*
 * Rebuilds the current chapter and tracks its failures. ResetChapterConfig clears the scene and
 * loads the normal or challenge chapter data. It then applies the auto-hint flag, items, camera,
 * ink or cut-count limits and an optional boundary, and refreshes the view. CheckFailTimes records
 * a failed attempt for the chapter being played. Both pick the chapter by the isChallenge flag in
 * MyUserData.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.game;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using ChapterConfig;
using UnityEngine;

namespace com.puzzle.minigame.views
{
	public class CuttingGameStateCtr
    {
        private readonly CuttingGame _view;

        public CuttingGameStateCtr(CuttingGame view)
        {
            _view = view;
        }

        public void BoundaryCheck()
        {
            bool isBoundary = Model<CuttingGameData>.Instance.CurrentChapterData.basicConfig.hasBoundary;
            if (!isBoundary)
                return;
            _view.CreateBoundary();
        }
        public void CheckFailTimes()
        {
            // Counts the failure for the active chapter. Challenge mode reports the chapter index
            // to statistics, while normal mode reports the updated failure count.
            int index = 0;
            if (Model<MyUserData>.Instance.isChallenge)
            {
                index = Model<MyUserData>.Instance.UserNowChallengeChapterIndex;
                Model<CuttingGameData>.Instance.AddFailTimes(index);
                MonoSingleton<StatisticsTools>.instance.OnHandleDailyChallengeEnterGameGA(GameEvent.Reset, index);
            }
            else
            {
                index = Model<MyUserData>.Instance.UserNowChapterIndex;
                Model<CuttingGameData>.Instance.AddFailTimes(index);
                MonoSingleton<StatisticsTools>.instance.OnGameEvent(GameEvent.Reset, Model<CuttingGameData>.Instance.GetCurrentChapterFailTimes(index));
            }
        }
        public void ResetChapterConfig()
        {
            MonoSingleton<CutGameGit>.instance.DestroySceneAllThings();
            Model<CuttingGameData>.Instance.ResetParam(false);
            if (Model<MyUserData>.Instance.isChallenge)
            {
                // An unset challenge index of -1 falls back to the first challenge chapter.
                if (Model<MyUserData>.Instance.UserNowChallengeChapterIndex == -1)
                   Model<MyUserData>.Instance.UserNowChallengeChapterIndex = 0;
                Model<CuttingGameData>.Instance.CurrentChapterData = MonoSingleton<ChapterDataTools>.instance.GetChallenge(Model<MyUserData>.Instance.UserNowChallengeChapterIndex); 
            }
            else
            {
                Model<CuttingGameData>.Instance.CurrentChapterData = MonoSingleton<ChapterDataTools>.instance.Get(Model<MyUserData>.Instance.UserNowChapterIndex);                
            }
            
            // Without chapter data the view shows its coming-soon state, and nothing else is set
            // up.
            if (null != Model<CuttingGameData>.Instance.CurrentChapterData)
            {
                Model<CuttingGameData>.Instance.IsAutoHint = Model<CuttingGameData>.Instance.CurrentChapterData.basicConfig.IsAutoHint;
                CuttingGameItem.InitGoods();
            }
            else
            {
                _view.ComingSoon();
                return;
            }
            InitCameraFollow();
            // The ink length is the chapter's lineLimit scaled by ScaleLimitLength, and the drawn
            // length is reset.
            Slicer2DController.instance.DrawLengthLimit = Model<CuttingGameData>.Instance.CurrentChapterData.basicConfig.lineLimit * CuttingGameData.ScaleLimitLength;
            Slicer2DController.instance.ResetDrawingLength();

            if (Model<CuttingGameData>.Instance.CurrentChapterData.basicConfig.playerLimit != null)
            {
                
                // playerLimit and playerLimitParameter are parallel arrays. With playerLimit [X,
                // LimitLine] and parameters [5, 3], the LimitLine entry at index 1 sets the total
                // cut count to 3.
                for (var i = 0; i < Model<CuttingGameData>.Instance.CurrentChapterData.basicConfig.playerLimit.Length; i++)
                {
                    PlayerLimit item = Model<CuttingGameData>.Instance.CurrentChapterData.basicConfig.playerLimit[i];
                    switch (item)
                    {
                        case PlayerLimit.LimitLine:
                            CSharpSingletion<CountCutManager>.Instance.TotalCount =
                                Model<CuttingGameData>.Instance.CurrentChapterData.basicConfig.
                                    playerLimitParameter[i];
                            break;
                        default:
                            break;
                    }
                }
            }
            // When cuts are limited by count, the ink length limit is lifted.
            if (Model<CuttingGameData>.Instance.CheckIfContainLimitsType(PlayerLimit.LimitLine))
            {
                //设为无限
                Slicer2DController.instance.DrawLengthLimit = -1;
            }

            BoundaryCheck();
            _view.UpdateTexts();
            _view.SwitchUiStyle();
        }

        /// <summary>
        /// 设置摄像头跟踪
        /// </summary>
        private void InitCameraFollow()
        {
            // Reuses the camera's MoveFollow component, or adds one if there is none.
            MoveFollow followCont = Camera.main.GetComponent<MoveFollow>();
            if (null == followCont)
            {
                followCont = Camera.main.gameObject.AddComponent<MoveFollow>();
                if (null == followCont)
                    return;
            }
            // ResetMap runs only while CameraHasResetAndReady is false, so later rebuilds of a
            // chapter skip it.
            if (!Model<CuttingGameData>.Instance.CameraHasResetAndReady)
            {
                Model<CuttingGameData>.Instance.CameraHasResetAndReady = true;
                followCont.ResetMap();
            }

            if (null == Model<CuttingGameData>.Instance.CurrentChapterData)
                return;
            Vector2 cameraScreen = new Vector2(Model<CuttingGameData>.Instance.CurrentChapterData.basicConfig.screenWidthScale,
                Model<CuttingGameData>.Instance.CurrentChapterData.basicConfig.screenHeightScale);
            // Following is set up only when the chapter is wider or taller than one screen. For
            // example, (1, 1) returns here and (1.5, 1) calls Init.
            if (cameraScreen.x <= 1 && cameraScreen.y <= 1)
                return;
            followCont.Init(cameraScreen);
        }
    }
}
