/*
 * Base for victory-view controllers: keeps the VictoryView given to the constructor, exposes it to
 * subclasses as _view, and lets only this class set it.
 */
using System;
using DG.Tweening;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.constants;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using com.puzzle.minigame.Models;
using com.puzzle.minigame.tools;
using com.puzzle.minigame.views;
using com.puzzle.minigame.framework.view;

using Random = System.Random;

namespace com.puzzle.minigame.views
{
    public class VictoryViewCtrBase
    {


        public VictoryViewCtrBase(VictoryView view)
        {
            _view = view;
        }

        protected VictoryView _view { get; private set; }



    }
}
