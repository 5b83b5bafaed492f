// Game files name the sound manager bare, outside namespace Alpha and without importing it;
// the alias lets both `SoundManager` and `Alpha.SoundManager` name the one class.
global using SoundManager = Alpha.SoundManager;

using System.Collections.Generic;
using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Music, sound effects and voice, each through its own audio source.
	/// The mute choices are kept in the player's data (Player.MusicEnabled / SfxEnabled),
	/// which AppDelegate reads back at start.
	/// </summary>
	public class SoundManager : MonoBehaviour
	{
		const float MUSIC_VOLUME = 1f;

		static SoundManager _instance;

		AudioSource _music;
		AudioLowPassFilter _musicLowpass;
		AudioSource _sfx;
		AudioSource _voice;
		bool _musicLowered;

		readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
		// for the effects played as unique: the time each one ends
		readonly Dictionary<AudioClip, float> _sfxEnds = new Dictionary<AudioClip, float>();

		public static SoundManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<SoundManager>();
					if (_instance == null)
						_instance = new GameObject("SoundManager").AddComponent<SoundManager>();
				}
				return _instance;
			}
		}

		void Awake()
		{
			DontDestroyOnLoad(gameObject);

			_music = CreateSource("Music");
			_music.loop = true;
			_music.volume = MUSIC_VOLUME;
			// the lowpass muffles the music only, the sounds of what is in front stay clear
			_musicLowpass = _music.gameObject.AddComponent<AudioLowPassFilter>();
			_musicLowpass.enabled = false;

			_sfx = CreateSource("Sfx");
			_voice = CreateSource("Voice");
		}

		AudioSource CreateSource(string sourceName)
		{
			GameObject go = new GameObject(sourceName);
			go.transform.parent = transform;
			return go.AddComponent<AudioSource>();
		}

		void Update()
		{
			// the voice has ended: the music comes back to its volume
			if (_musicLowered && !_voice.isPlaying)
				RestoreMusicVolume();
		}

		#region Mute
		public bool MuteMusic
		{
			get { return _music.mute; }
			set
			{
				_music.mute = value;
				Player.RealPlayer.MusicEnabled = !value;
			}
		}

		public bool MuteSfx
		{
			get { return _sfx.mute; }
			set
			{
				_sfx.mute = value;
				_voice.mute = value;
				Player.RealPlayer.SfxEnabled = !value;
			}
		}
		#endregion

		#region Clips
		/// <summary>
		/// The clip at that path under Resources (loaded once).
		/// </summary>
		public AudioClip GetClip(string path)
		{
			AudioClip clip;
			if (!_clips.TryGetValue(path, out clip))
			{
				clip = Resources.Load<AudioClip>(path);
				_clips[path] = clip;
			}
			return clip;
		}
		#endregion

		#region Music
		public bool IsMusicPlaying
		{
			get { return _music.isPlaying; }
		}

		public void PlayMusic(string path)
		{
			_music.clip = GetClip(path);
			_music.Play();
		}

		public void StopMusic()
		{
			_music.Stop();
		}

		/// <summary>
		/// Muffles the music (behind a dialog) or makes it clear again.
		/// </summary>
		public void Lowpass(bool enabled)
		{
			_musicLowpass.enabled = enabled;
		}
		#endregion

		#region Sfx
		/// <summary>
		/// Plays a sound effect over the others. A unique effect is not started again while it still sounds
		/// (several objects asking for the same sound at once give one sound).
		/// </summary>
		public void PlaySfx(AudioClip clip, bool unique = false)
		{
			if (clip == null)
				return;

			if (unique)
			{
				float end;
				if (_sfxEnds.TryGetValue(clip, out end) && Time.time < end)
					return;
				_sfxEnds[clip] = Time.time + clip.length;
			}

			_sfx.PlayOneShot(clip);
		}

		public void PlaySfx(string path, bool unique = false)
		{
			PlaySfx(GetClip(path), unique);
		}
		#endregion

		#region Voice
		/// <summary>
		/// Speaks the clip; the music is lowered to musicVolume (0..1) until the voice ends or is stopped.
		/// </summary>
		public void PlayVoice(AudioClip clip, float musicVolume)
		{
			_voice.Stop();
			_voice.clip = clip;
			_voice.Play();
			_music.volume = MUSIC_VOLUME * musicVolume;
			_musicLowered = true;
		}

		public void StopVoice()
		{
			_voice.Stop();
			if (_musicLowered)
				RestoreMusicVolume();
		}

		void RestoreMusicVolume()
		{
			_music.volume = MUSIC_VOLUME;
			_musicLowered = false;
		}
		#endregion
	}
}
