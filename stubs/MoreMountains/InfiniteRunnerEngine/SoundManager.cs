// Stand-in for the More Mountains Infinite Runner Engine asset's SoundManager (outside code) with the studio's clips
// and helpers: music and effects switch on and off (kept in PlayerPrefs); sources hold their clips and play nothing.
using System.Collections.Generic;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class SoundManager : Singleton<SoundManager>
    {
        public const string MusicOnKey = "MusicOn";
        public const string SfxOnKey = "SfxOn";

        [Header("Settings")]
        public bool MusicOn = true;
        public bool SfxOn = true;

        [Header("Music")]
        public AudioClip BackgroundMusic;
        public AudioClip TutorialMusic;

        [Header("Effects")]
        public AudioClip ChapterScroll;
        public AudioClip ChapterUnlock;
        public AudioClip AccelPedal;
        public AudioClip JumpPedal;
        public AudioClip GalleryPiece;
        public AudioClip GalleryOpen;
        public AudioClip LevelUP;
        public AudioClip OnBoarding;
        public AudioClip OnLandingSoundOpps;
        public AudioClip OnLandingSoundGood;
        public AudioClip OnLandingSoundGreat;
        public AudioClip OnLandingSoundPerfect;
        public AudioClip Die;
        /// <summary>
        /// Callers pick one at random, so there is always at least one slot (it may hold no clip).
        /// </summary>
        public AudioClip[] BoardDraft = new AudioClip[1];

        protected AudioSource _music;
        protected Dictionary<string, AudioSource> _keyedSounds = new Dictionary<string, AudioSource>();

        /// <summary>
        /// Made on first use, as other scripts' Awake may ask for music before this one wakes.
        /// </summary>
        protected AudioSource Music
        {
            get
            {
                if (_music == null)
                {
                    _music = gameObject.AddComponent<AudioSource>();
                    _music.loop = true;
                }
                return _music;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            MusicOn = PlayerPrefs.GetInt(MusicOnKey, 1) == 1;
            SfxOn = PlayerPrefs.GetInt(SfxOnKey, 1) == 1;
        }

        protected virtual void Start()
        {
            PlayBackgroundMusic(Music.clip != null ? Music.clip : BackgroundMusic);
        }

        /// <summary>
        /// Makes the clip the current music; it plays while music is on.
        /// </summary>
        public virtual void PlayBackgroundMusic(AudioClip music)
        {
            Music.clip = music;
            if (MusicOn && music != null)
            {
                Music.Play();
            }
            else
            {
                Music.Stop();
            }
        }

        public void PlayBackgroundMusicTutorial()
        {
            PlayBackgroundMusic(TutorialMusic);
        }

        /// <summary>
        /// Leaving the tutorial goes back to the background music.
        /// </summary>
        public void StopBackgroundMusicTutorial()
        {
            if (Music.clip == TutorialMusic)
            {
                PlayBackgroundMusic(BackgroundMusic);
            }
        }

        /// <summary>
        /// Switches music and saves the choice. When switched on, the current music resumes, or the background or the
        /// tutorial music starts if asked for.
        /// </summary>
        public void SetMusicOn(bool on, bool playMainMusic = false, bool playTutorialMusic = false)
        {
            MusicOn = on;
            PlayerPrefs.SetInt(MusicOnKey, on ? 1 : 0);
            PlayBackgroundMusic(playTutorialMusic ? TutorialMusic : playMainMusic ? BackgroundMusic : Music.clip);
        }

        /// <summary>
        /// Switches effects and saves the choice; switching off stops the effects that are still going.
        /// </summary>
        public void SetSFXOn(bool on)
        {
            SfxOn = on;
            PlayerPrefs.SetInt(SfxOnKey, on ? 1 : 0);
            if (!on)
            {
                foreach (string key in new List<string>(_keyedSounds.Keys))
                {
                    StopSound(null, key);
                }
            }
        }

        public void SetMusicBtn(Image icon, TextMeshProUGUI label, bool isOn)
        {
            SetToggleButton(icon, label, isOn);
        }

        public void SetSFXBtn(Image icon, TextMeshProUGUI label, bool isOn)
        {
            SetToggleButton(icon, label, isOn);
        }

        /// <summary>
        /// An on button shows "ON" and a white icon; an off one "OFF" and a grey icon.
        /// </summary>
        protected virtual void SetToggleButton(Image icon, TextMeshProUGUI label, bool isOn)
        {
            icon.color = isOn ? Color.white : Color.gray;
            label.text = isOn ? "ON" : "OFF";
        }

        public AudioSource PlaySoundOneTime(AudioClip sfx)
        {
            return PlaySoundOneTime(sfx, transform.position);
        }

        /// <summary>
        /// A one-shot source at the location that goes when the clip ends; null while effects are off.
        /// </summary>
        public AudioSource PlaySoundOneTime(AudioClip sfx, Vector3 location)
        {
            if (!SfxOn || sfx == null)
            {
                return null;
            }
            GameObject temporary = new GameObject("TempAudio");
            temporary.transform.position = location;
            AudioSource source = temporary.AddComponent<AudioSource>();
            source.clip = sfx;
            source.Play();
            Destroy(temporary, sfx.length);
            return source;
        }

        /// <summary>
        /// A source on a new child of the parent, kept under the key until StopSound; a new one under the same key
        /// replaces the old. Null while effects are off.
        /// </summary>
        public AudioSource PlaySoundInParent(AudioClip sfx, Transform parent, bool loop, string objectName, string key)
        {
            StopSound(null, key);
            if (!SfxOn || sfx == null)
            {
                return null;
            }
            GameObject holder = new GameObject(objectName);
            holder.transform.SetParent(parent, false);
            AudioSource source = holder.AddComponent<AudioSource>();
            source.clip = sfx;
            source.loop = loop;
            source.Play();
            _keyedSounds[key] = source;
            if (!loop)
            {
                Destroy(holder, sfx.length);
            }
            return source;
        }

        /// <summary>
        /// Stops and removes the source, or the one kept under the key.
        /// </summary>
        public void StopSound(AudioSource source, string key)
        {
            AudioSource kept;
            if (key != null && _keyedSounds.TryGetValue(key, out kept))
            {
                _keyedSounds.Remove(key);
                if (kept != source)
                {
                    StopSound(kept, null);
                }
            }
            if (source != null)
            {
                source.Stop();
                Destroy(source.gameObject);
            }
        }
    }
}
