/*
 * Runs the in-game pause panel. Opening it freezes the game and wires the panel's buttons and its
 * sound and music toggles, all found under the PauseView_ui object. Each exit route unfreezes the
 * game before closing the panel or handing control to CuttingGame for a restart, a return to level
 * selection or the main menu. The toggles read AudioManager when the panel opens and write back to
 * it when changed.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace com.puzzle.minigame.views
{
    public class PauseView : BaseView<PauseView>
    {
        public override  ViewType View => ViewType.PauseView;

        public override void OnDestroyInstance()
        {
        }

        public override void OnCreateInstance()
        {
        }

        /// <summary>
        /// Runs when the view opens; the game is frozen here, so each button handler below has to
        /// undo that freeze.
        /// </summary>
        protected override void InitView()
        {
            DebugTools.LogError(nameof(PauseView));
            PopView();
            Utils.FreezeGame(true);//暂停游戏
            Transform tr = GameObject.Find("PauseView_ui").transform;
            //关闭按钮
            Button closeButton = tr.Find("BackGround/PauseView/CloseButton").GetComponent<Button>();
            closeButton.onClick.AddListener(ExitPauseView);
            //继续按钮
            tr.Find("BackGround/PauseView/ButtonGrid/ContinueButton").GetComponent<Button>().onClick.AddListener(ExitPauseView);
            //关卡按钮
            tr.Find("BackGround/PauseView/ButtonGrid/ChapterButton").GetComponent<Button>().onClick.AddListener(ToMenu);
            //重新开始
            tr.Find("BackGround/PauseView/ButtonGrid/RestartButton").GetComponent<Button>().onClick.AddListener(
                ClickRestartButton);
            //主页按钮
            tr.Find("BackGround/PauseView/ButtonGrid/HomeButton").GetComponent<Button>().onClick.AddListener(ClickHomeButton);

            //音效面板
            tr.Find("BackGround/PauseView/ControllerGrid/ToggleGrid/Sound").GetComponent<Toggle>().isOn =
                AudioManager.instance.UseSounds;
            // The listener is added after isOn is set, so that initial assignment does not fire it
            // and write the same value back to AudioManager.
            tr.Find("BackGround/PauseView/ControllerGrid/ToggleGrid/Sound").GetComponent<Toggle>().onValueChanged.AddListener(b =>
            {
                AudioManager.instance.UseSounds = b;
            });
            //音乐面板
            tr.Find("BackGround/PauseView/ControllerGrid/ToggleGrid/Music").GetComponent<Toggle>().isOn =
                AudioManager.instance.UseMusic;
            tr.Find("BackGround/PauseView/ControllerGrid/ToggleGrid/Music").GetComponent<Toggle>().onValueChanged.AddListener(b =>
            {
                AudioManager.instance.UseMusic = b;
            });
        }

        /// <summary>
        /// Unfreezes and closes the panel before restarting, so the restarted level does not begin
        /// frozen.
        /// </summary>
        private void ClickRestartButton()
        {
            ExitPauseView();
            CuttingGame.instance.RestartFunction(true);
        }
        private void ClickHomeButton()
        {
            ExitPauseView();
            CuttingGame.instance.ToMainMenu();
        }

        /// <summary>
        /// Shared by the close and continue buttons and by the restart and home handlers.
        /// </summary>
        public void ExitPauseView()
        {
            Utils.FreezeGame(false);//重新开始游戏
            CloseView();
            
        }

        /// <summary>
        /// Does the same unfreeze as ExitPauseView, but closes first and then returns to level
        /// selection.
        /// </summary>
        private void ToMenu()
        {
            CloseView();
            Utils.FreezeGame(false);//重新开始游戏
            CuttingGame.instance.ReturnChooseFunction();
        }
    }
}
