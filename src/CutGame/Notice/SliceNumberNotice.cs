/*
 * Declares an internal class whose InitView and CloseView methods have empty bodies, so calling
 * either one changes nothing.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.model;
using com.puzzle.minigame.views;
using UnityEngine;
using UnityEngine.UI;

namespace CutGame.Notice
{
    class SliceNumberNotice
    {
        public void InitView()
        {
        }

        public void CloseView()
        {
        }
    }
}
