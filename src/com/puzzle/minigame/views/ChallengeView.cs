/*
 * Shows the challenge screen and wires its back button to leave it for the main view.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.manager;
using UnityEngine;
using UnityEngine.UI;

namespace com.puzzle.minigame.views
{
    public class ChallengeView : BaseView<ChallengeView>
    {
        public override ViewType View { get { return ViewType.ChallengeView; } }

        public override void OnDestroyInstance()
        {

        }

        public override void OnCreateInstance()
        {

        }

        public void InitFunction()
        {

        }

        /// <summary>
        /// Pops the view, then looks up the back button under the scene object named
        /// ChallengeView_ui. Pressing it closes this view before asking EventManager to open the
        /// main view.
        /// </summary>
        protected override void InitView()
        {
            PopView();
            Transform transCanvas= GameObject.Find("ChallengeView_ui").transform;
            transCanvas.Find("BackButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                CloseView();
                CSharpSingletion<EventManager>.Instance.OpenView(ViewType.MainView);
            });
        }

    }
}
