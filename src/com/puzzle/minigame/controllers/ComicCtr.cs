/*
 * Plays the comic page shown between chapters. StartAnimation looks up the comic data for the
 * chapter after the user's current one. If that data exists and challenge mode is off, it marks
 * the level's state and opens a book view whose page is chosen by the comic type. Otherwise it
 * calls animationCallback at once. The page closes on a button click or after a delay, which saves
 * the comic data and runs the callback. The caller must set animationCallback before calling
 * StartAnimation.
 */
using com.puzzle.minigame.Models;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace com.puzzle.minigame.controllers {
    public class ComicCtr {
        public System.Action animationCallback;
        public ComicCtr() {

        }

        public void StartAnimation() {
            // The lookup uses the chapter after the current one, so a current index of 2 looks up
            // chapter 3.
            Model<ComicChapterData>.Instance.GetLevelData(Model<MyUserData>.Instance.UserNowChapterIndex + 1,
                (data) => {
                    if (data != null && !Model<MyUserData>.Instance.isChallenge) {
                        Model<ComicChapterData>.Instance.ChangeState(data.level, true);
                        ShowComicAnimation(data.type);
                    }
                    else {
                        if (animationCallback != null) {
                            animationCallback();
                        }
                    }
                }
            );
        }

        private void ShowComicAnimation(E_comicType type) {
            GameObject pagePrefab = MonoSingleton<PoolManager>.instance.LoadPrefab<GameObject>("Views/BookView");
            GameObject _page = GameObject.Instantiate(pagePrefab);
            Image book = _page.transform.Find("book").GetComponent<Image>();
            // The sprite name is "Page" followed by the enum's integer value, so a type whose
            // value is 3 loads "Page3".
            Sprite img = MonoSingleton<PoolManager>.instance.LoadSprite("Images", "Page" + ((int)type).ToString("d"));
            book.sprite = img;
            Button defaultBtn = book.GetComponentInChildren<Button>();
            defaultBtn.onClick.AddListener(() => {
                ComicShowOver(_page);
            });

            // The timed close is scheduled only when a callback is set, and whichever of the click
            // or the timer fires first ends the comic.
            if (animationCallback != null) {
                Utils.DelayCall(() => {
                    ComicShowOver(_page);
                }, 4);
            }
        }

        private void ComicShowOver(GameObject book) {
            // Clearing animationCallback after the first call turns the later trigger into a
            // no-op, so saving, the callback and the page destruction each happen once.
            if (animationCallback != null) {
                Model<ComicChapterData>.Instance.SaveData();
                animationCallback();
                animationCallback = null;
                if (book != null) {
                    GameObject.Destroy(book);
                }
            }
        }
    }
}
