/*
 * Plays background music on one AudioSource on this object, and sound effects on a growing list of
 * AudioSources in child objects. Clips are looked up by name in a dictionary filled once from the
 * music folder. InitAudio must run before any playback, since it creates the sources and the clip
 * table. The on/off flags live in the GameSetting model; the properties write them, then bring the
 * music or the looping beach sound into line. Effects play three ways: one-shots on source 0,
 * throttled one-shots on any idle source, and named loops on the other sources.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.Models;
using com.puzzle.minigame.views;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.puzzle.minigame.manager
{
    public class AudioManager : MonoSingleton<AudioManager>
    {
        private AudioSource bgmSource;
        private List<AudioSource> effectSource;
        private float _lastPlaySoundTime;
        private string fold = "music/";
        [SerializeField]
        private Dictionary<string, AudioClip> clips;
        public bool UseMusic
        {
            get { return Model<GameSetting>.Instance.UseMusic; }
            set
            {
                Model<GameSetting>.Instance.UseMusic = value;
                UpdateBgmState();
            }
        }

        public bool UseSounds
        {
            get { return Model<GameSetting>.Instance.UseSounds; }
            set
            {
                Model<GameSetting>.Instance.UseSounds = value;
                // Assigns the beach loop, then plays or stops it according to the new flag.
                PlayEffectMusicLoop("Sfx_beach");
                if (Model<GameSetting>.Instance.UseSounds)
                {
                    PlayerBtnClickClip();
                }
            }
        }

        public void InitAudio()
        {
            bgmSource = gameObject.AddComponent<AudioSource>();
            effectSource = new List<AudioSource>();
            // Creates the first child effect source, so index 0 exists for PlayEffectMusic(name,
            // force).
            AudioSource source = AddAudioSource();

            AudioClip[] _clips = MonoSingleton<PoolManager>.instance.LoadAll<AudioClip>(fold);
            clips = new Dictionary<string, AudioClip>();
            foreach (AudioClip clip in _clips)
            {
                // Keys are clip names; two clips with the same name make Add throw
                // ArgumentException.
                clips.Add(clip.name, clip);
            }
        }

        private AudioSource AddAudioSource()
        {
            GameObject go = new GameObject("audio_" + effectSource.Count);
            go.transform.SetParent(this.transform);
            AudioSource source = go.AddComponent<AudioSource>();
            effectSource.Add(source);
            return source;
        }

        public void UpdateBgmState(string name = "Bgm_Main")
        {
            if (!Model<GameSetting>.Instance.UseMusic)
            {
                bgmSource.Stop();
                return;
            }
            // While music plays the call returns here, so a different name does not replace the
            // current track until the source has stopped.
            if (bgmSource.isPlaying)
                return;

            // An unknown name throws KeyNotFoundException, as with every clips[name] lookup here.
            bgmSource.clip = clips[name];
            bgmSource.loop = true;
            bgmSource.Play();
        }

        public void PlayEffectMusic(string name, bool force)
        {
            if (!UseSounds)
                return;

            if (effectSource.Count == 0)
                AddAudioSource();
            // Without force, a busy source 0 drops the new sound; with force, it cuts off the
            // sound already playing.
            if (effectSource[0].isPlaying && !force)
                return;

            effectSource[0].clip = clips[name];
            effectSource[0].Play();
        }

        public void PlayEffectMusic(string name, float minDelay = 0.0f)
        {
            if (!UseSounds)
                return;

            AudioSource cur = null;
            foreach (var item in effectSource)
            {
                // The loop keeps going after a match, so the last idle source in the list wins; if
                // all are busy, a new one is added.
                if (item.isPlaying)
                    continue;
                cur = item;
                
            }
            if (null == cur)
                cur = AddAudioSource();
            PlayEffectMusic(cur, name, minDelay);
        }

        private void PlayEffectMusic(AudioSource cur,string name, float minTime)
        {
            if (!UseSounds)
                return;

            // One timestamp is shared by every call through this overload. With the last play at
            // 5.0 and minTime 0.2, a call at 5.1 is dropped and one at 5.2 plays.
            if (Time.time < _lastPlaySoundTime + minTime)
            {
                // 两个声音距离过短，取消当前声音。
                return;
            }
            _lastPlaySoundTime = Time.time;
            cur.clip = clips[name];
            // An idle source may be a loop stopped while sounds were off: a one-shot does not loop.
            cur.loop = false;
            cur.Play();
        }

        public void PlayEffectMusicLoop(string name)
        {
            AudioSource cur = null;
            foreach (var item in effectSource)
            {
                // Source 0 is left to the clicks and coins of PlayEffectMusic(name, force). Reuses
                // the source already holding this clip, else the last idle one.
                if (item == effectSource[0])
                    continue;
                if (null != item.clip && item.clip.name.Equals(name))
                {
                    cur = item;
                    break;
                }
                if (!item.isPlaying)
                    cur = item;
               
            }
            if (null == cur)
                cur = AddAudioSource();
                
            cur.clip = clips[name];
            
            // With sounds off the clip is still assigned, so turning sounds back on finds this
            // same source by name instead of adding another.
            if (!Model<GameSetting>.Instance.UseSounds)
            {
                cur.Stop();
            }
            else
            {
                if (!UseSounds)
                    return;
                cur.loop = true;
                cur.Play();
            }

        }

        public void StopEffectMusic(string name)
        {
            if (!UseSounds)
                return;

            AudioSource cur = null;
            foreach (var item in effectSource)
            {
                // The last source holding a clip of this name is chosen. Its child object is
                // destroyed and it leaves the list, so later sources shift down one index.
                if (null == item.clip || !item.clip.name.Equals(name))
                    continue;
                cur = item;
            }
            if (null != cur)
            {
                cur.Stop();
                DestroyImmediate(cur.gameObject);
                effectSource.Remove(cur);
            }
        }

        public static void OnGoldChange()
        {
            if (null != instance)
                instance.PlayEffectMusic("Sfx_Coin", false);
        }

        private void PlayerBtnClickClip()
        {
            PlayEffectMusic("Sfx_Click", false);
        }

        private void Update()
        {
            // A left-button press over a UI Button plays the click through source 0.
            if(Input.GetMouseButtonDown(0) && CuttingGame.IsPointerOverUiObject<Button>())//当点击按钮时
            {
                PlayerBtnClickClip();
            }
        }

        protected override void DisInit()
        {
 
        }

        protected override void Init()
        {
           
        }
    }
}
