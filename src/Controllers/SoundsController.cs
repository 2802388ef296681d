using engine.helpers;
using UnityEngine;

/// <summary>
/// Sound effects and music, each switched on or off in the saved settings.
/// </summary>
public static class SoundsController
{
	private static AudioSource _sounds;
	private static AudioSource _music;

	public static bool PlayMusic
	{
		get { return SharedSettings.Get.GetValue<bool>("playMusic", true); }
		set
		{
			SharedSettings.Get.SetValue("playMusic", value);
			if (_music != null)
			{
				_music.mute = !value;
			}
		}
	}

	public static bool PlaySounds
	{
		get { return SharedSettings.Get.GetValue<bool>("playSounds", true); }
		set { SharedSettings.Get.SetValue("playSounds", value); }
	}

	/// <summary>
	/// Makes the sound sources once and starts the music loop.
	/// </summary>
	public static void Init()
	{
		if (_sounds != null)
		{
			return;
		}
		var go = new GameObject("Sounds");
		Object.DontDestroyOnLoad(go);
		_sounds = go.AddComponent<AudioSource>();
		_music = go.AddComponent<AudioSource>();
		_music.clip = Resources.Load<AudioClip>("Sounds/Music");
		_music.loop = true;
		_music.mute = !PlayMusic;
		_music.Play();
	}

	/// <summary>
	/// Plays the clip Sounds/&lt;event&gt; when sounds are on.
	/// </summary>
	public static void Play(AudioEvent audioEvent)
	{
		if (_sounds == null || !PlaySounds)
		{
			return;
		}
		var clip = Resources.Load<AudioClip>("Sounds/" + audioEvent);
		if (clip != null)
		{
			_sounds.PlayOneShot(clip);
		}
	}
}
