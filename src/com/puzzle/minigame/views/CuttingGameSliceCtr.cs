/*
 * Gates and finishes the player's line drawing. It decides whether the slicer may draw, switches
 * it to draw-only during hint demonstrations, reacts when the cut count runs out, and refreshes
 * the ink and star display.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using UnityEngine;

namespace com.puzzle.minigame.views
{
    public class CuttingGameSliceCtr
    {
        private readonly CuttingGame _view;

        public CuttingGameSliceCtr(CuttingGame view)
        {
            _view = view;
        }

        public bool TryStartDrawSlice(bool isPointerUi, bool isPointerGameItem)
        {
            // Running out of ink only plays a sound here. The slicer is enabled solely by pointer
            // position and the remaining cut count.
            var isFullInk = Slicer2DController.instance.GetDrawingLimitPercent >= 1;
            if (isFullInk)
            {
                MonoSingleton<AudioManager>.instance.PlayEffectMusic("NoInk");
            }
            Slicer2DController.instance.enabled = (!isPointerUi &&!isPointerGameItem && !CSharpSingletion<CountCutManager>.Instance.IsCutOver());
            if (isPointerUi)
                return false;
            if (null != Slicer2DController.instance)
            {
                // During a hint demonstration the stroke is drawn but does not cut, leaving the
                // cut to the hint sequence.
                if (Model<CuttingGameData>.Instance.InHintState)
                {
                    Slicer2DController.DrawLineButNoSlice = true;
                }
                else
                {
                    Slicer2DController.DrawLineButNoSlice = false;
                }
                return true;
            }
            return false;
        }
        public void FinishDrawSlice()
        {
            // The first finished stroke of a chapter unfreezes the items.
            if (!Model<CuttingGameData>.Instance.HasDrawFirstLine)
            {
                Model<CuttingGameData>.Instance.HasDrawFirstLine = true;
                CuttingGameItem.TryUnFreezeItems(true);
            }

            if (CSharpSingletion<CountCutManager>.Instance.IsCutOver())
            {
                // With no limited popups configured, the view's limit window opens; otherwise
                // CountCutManager handles the exhausted count.
                if (ConfigSettings.Configs.instance.gameSetting.maxLimitedPopupWindowQty == 0)
                    HandleSliceTextEffect(false, new NoSliceEffectArgs(1, _view.PopLimitOverWindow));
                else
                    HandleSliceTextEffect(false, new NoSliceEffectArgs(1, CSharpSingletion<CountCutManager>.Instance.OnCutNumOverMax));
            }
        }

        public void HandleSliceTextEffect(bool isShow, NoSliceEffectArgs args=null)
        {
            if (isShow)
                _view.GetComponentInChildren<NoSliceEffect>().ShowSlice();
            else
                _view.GetComponentInChildren<NoSliceEffect>().ShowNoSlice(args);
        }
        public void UpdateLineLimitLogic()
        {
            if (null == Slicer2DController.instance)
                return;
            bool isFull = Slicer2DController.instance.GetDrawingLimitPercent >= 1;
            if (isFull)
            {
                // The no-ink flag makes OnInkOver fire once, when the ink first fills, rather than
                // on every update.
                if (!Model<CuttingGameData>.Instance.IsNoInkState)
                {
                    Model<CuttingGameData>.Instance.IsNoInkState = true;
                    _view.OnInkOver();
                }
            }
            // The star score and ink bar are refreshed on every call, whether or not the ink is
            // full.
            var score = Utils.GetNowStar();
            Model<CuttingGameData>.Instance.CurStar = score;
            _view.UpdateLineLimitUi(Slicer2DController.instance.GetDrawingLimitPercent, score);
        }
    }
}
