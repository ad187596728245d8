/*
 * Runs the cutting game's hint system. CheckNoviceGuide chooses, on each chapter entry, between
 * replaying a line demonstration, showing a finger hint or doing nothing.
 * HelpPlayerGuideWhenInTrouble offers a hint notice when the player stays still too long. The
 * demonstration coroutine rebuilds the chapter, then freezes time at each configured hint line
 * until the player draws a matching stroke. Its state lives in the CuttingGameData model, which
 * the slice controller also reads.
 */
using System.Collections;
using System.Linq;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using DG.Tweening;
using UnityEngine;

namespace com.puzzle.minigame.views
{
    public class CuttingGameHintCtr
    {
        /// <summary>
        /// Guide styles chosen per chapter entry. StillHint continues a demonstration already
        /// started on the same chapter.
        /// </summary>
        private enum GuidType
        {
            NoGuid = 0,
            AutoGuid = 1,
            StillHint = 2,
            HintFingerNotice = 3
        }

        private readonly CuttingGame _view;
        /// <summary>
        /// Seconds the player has stood still, counted in half-second steps. Moving only updates
        /// the sampled position and does not clear this count.
        /// </summary>
        private float m_countTime;
        private Vector3 m_playerOriginPosition;

        public CuttingGameHintCtr(CuttingGame view)
        {
            _view = view;
            m_countTime = 0;
            m_playerOriginPosition = Vector3.zero;
        }

        /// <summary>
        /// Chapter index the hint bookkeeping is keyed on: the challenge chapter in challenge mode,
        /// otherwise the normal chapter.
        /// </summary>
        private int Index
        {
            get
            {
                if (Model<MyUserData>.Instance.isChallenge)
                    return Model<MyUserData>.Instance.UserNowChallengeChapterIndex;
                return Model<MyUserData>.Instance.UserNowChapterIndex;
            }
        }

        /// <summary>
        /// 成功划线
        /// </summary>
        public void OnDrawUsableSlice()
        {
            // Passes true only for the chapter's first accepted line, because the flag is still
            // false at that point.
            CuttingGameItem.OnSliceSuccess(!Model<CuttingGameData>.Instance.HasDrawFirstLine);
            Model<CuttingGameData>.Instance.HasDrawFirstLine = true;
        }

        /// <summary>
        /// 开始演示提示
        /// </summary>
        public void StartHintHelper()
        {
            _view.HideFingerAnimation();
            // Prevents a second demonstration from starting while one is running.
            if (Model<CuttingGameData>.Instance.InHintState)
                return;

            Model<CuttingGameData>.Instance.InHintState = true;
            var bulbEffect = Object.FindObjectOfType<CuttingGameBulbEffect>();
            if (null != bulbEffect)
            {
                bulbEffect.BulbPop();
            }
            // Stops every other coroutine running on the view, so only the demonstration stays
            // active.
            _view.StopAllCoroutines();
            _view.StartCoroutine(IEnumStartHintHelper());
        }
        private IEnumerator IEnumStartHintHelper()
        {
            yield return new WaitForSeconds(0.5f);
            Time.timeScale = 1;
            // Records the chapter so that GetCurNoviceGuideType returns StillHint if this chapter
            // is entered again. The chapter is then rebuilt from its config before the
            // demonstration starts.
            Model<CuttingGameData>.Instance.LastHintChapterIndex = Index;
            MonoSingleton<StatisticsTools>.instance.OnButtonClick(ButtonType.LineHint);
            BaseView<CuttingGame>.instance.StateCtr.ResetChapterConfig();
            CuttingGameItem.InitRope(true);

            int i = 0;
            int iMax = Model<CuttingGameData>.Instance.CurrentChapterData.hintConfig.lines.Count;
            float lastTime = 0;

            var lines = Model<CuttingGameData>.Instance.CurrentChapterData.hintConfig.lines;

            while (true)
            {
                // timeLine values are cumulative, so each wait is the gap since the previous line.
                // For example, timeLines 1.0 and 2.5 give waits of 1.0 and 1.5 seconds.
                yield return new WaitForSeconds(Model<CuttingGameData>.Instance.CurrentChapterData.hintConfig.lines[i].timeLine - lastTime);
                HintTools.ShowHint(lines[i]);
                HintTools.AnimFollowHint(lines[i].points);
                // Freezes the game while waiting for the player's stroke. WaitUntil is still
                // checked every frame at timeScale 0, so the wait can end.
                Time.timeScale = 0;
                if(GameObject.Find("pop_content") != null)
                {
                    Object.Destroy(GameObject.Find("pop_panel"));
                    Object.Destroy(GameObject.Find("pop_content"));
                }
                // Clears earlier input so a stroke drawn before this hint cannot satisfy it.
                Model<CuttingGameData>.Instance.CleanGetLineInput();
                // Copies the index so the condition lambda keeps this line even after i advances.
                int i1 = i;
                yield return new WaitUntil(() =>
                {
                    return WaitForGetLineInputUp(lines[i1].points);
                });
                HintTools.Clear();
                // Plays the cut along the hint line, then restores normal time before moving on to
                // the next line.
                HintTools.CutHint(Model<CuttingGameData>.Instance.CurrentChapterData.hintConfig.lines[i].points.ToList());
                Time.timeScale = 1;
                lastTime = Model<CuttingGameData>.Instance.CurrentChapterData.hintConfig.lines[i].timeLine;
                if (++i >= iMax)
                    break;
            }

            HintTools.Clear();
            yield return null;
            // Clears the hint flag a frame after the last line, which lets TryStartDrawSlice go
            // back to real slicing.
            Model<CuttingGameData>.Instance.InHintState = false;
        }

        /// <summary>
        /// 获得当前关卡引导样式
        /// </summary>
        /// <returns></returns>
        private GuidType GetCurNoviceGuideType()
        {
            // Priority is a demonstration already started on this chapter, then the chapter's
            // auto-hint setting, then a finger hint once IsFailOverTimes reports too many
            // failures. Entering a different chapter resets the recorded index to -1.
            bool lastHintModeHasAuto = false;
            lastHintModeHasAuto |= Model<CuttingGameData>.Instance.IsAutoHint;
            if (Index == Model<CuttingGameData>.Instance.LastHintChapterIndex)
            {
                return GuidType.StillHint;
            }
            else
            {
                Model<CuttingGameData>.Instance.LastHintChapterIndex = -1;
            }

            if (lastHintModeHasAuto)
            {
                return GuidType.AutoGuid;
            }
            else if (Model<CuttingGameData>.Instance.IsFailOverTimes(Index))
            {
                return GuidType.HintFingerNotice;
            }
            return GuidType.NoGuid;
        }
        public void CheckNoviceGuide()
        {
            switch (GetCurNoviceGuideType())
            {
                case GuidType.AutoGuid:
                    StartHintHelper();
                    break;
                case GuidType.StillHint:     //延续
                    StartHintHelper();
                    break;
                case GuidType.HintFingerNotice:
                    // The chapter's failure count is reset only when the finger animation actually
                    // played.
                    if (_view.PlayHintFingerAnimation())
                    {
                        Model<CuttingGameData>.Instance.ResetFailTimesWithChapter(Index);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 玩家停留一段时间后判断是否引导玩家操作
        /// </summary>
        /// <returns></returns>
        public IEnumerator HelpPlayerGuideWhenInTrouble()
        {
            bool help = true;
            if (help)
            {
                // Samples the player every half second while the view is open. With AutoHintDelay
                // 3, six unchanged samples raise the count to 3, and the seventh shows the notice
                // and restarts the count.
                int hintTime = ConfigSettings.Configs.instance.gameSetting.AutoHintDelay;
                while (_view.isOpenView)
                {
                    yield return new WaitForSeconds(0.5f);
                    if (m_countTime < hintTime)
                    {
                        var player = GameObject.FindObjectOfType<CatActor.Character>();
                        var cur = player.transform.position;
                        if (cur == m_playerOriginPosition)
                        { 
                            m_countTime += 0.5f;
                        }
                        else
                        {
                            m_playerOriginPosition = cur;
                        }
                    }
                    else
                    {
                        UserNeedHelp();
                        m_countTime = 0;
                    }
                }
            }
            yield return null;
        }
        private void UserNeedHelp()
        {
            // The notice is shown only when a bulb effect exists in the scene.
            var bulbEffect = Object.FindObjectOfType<CuttingGameBulbEffect>();
            if (null != bulbEffect)
            {
                _view.ShowHintNotice();
            }
        }

        /// <summary>
        /// 检查当前划的线是否和预存值相同
        /// </summary>
        /// <param name="curLine"></param>
        /// <returns></returns>
        public bool WaitForGetLineInputUp(Vector2[] curLine)
        {
            // Returns false until a stroke has been recorded. A stroke passes if it crosses the
            // hint line or is judged similar to it, and it is cleared once accepted so it counts
            // only once.
            if (Model<CuttingGameData>.Instance.CurSlicePoints2D != null)
            {
                bool same = Math2D.SliceIntersectSlice(Model<CuttingGameData>.Instance.CurSlicePoints2D, Utils.ToSlice2D(curLine));
                bool similar = Utils.CheckLineSimilar(Model<CuttingGameData>.Instance.CurSlicePoints2D, Utils.ToSlice2D(curLine));
                same |= similar;
                if (same)
                {
                    Model<CuttingGameData>.Instance.CurSlicePoints2D = null;
                    OnDrawUsableSlice();
                    return true;
                }
            }
            return false;
        }
    }
}
