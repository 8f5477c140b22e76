/*
 * Keeps one shared pair of audio sources on an object that survives scene loads: a looping source
 * for background music and a non-looping source for one-shot effects. Scene, skill and role-action
 * clip libraries are loaded from asset bundles through ResourcesComponent callbacks and held as
 * MonoReference objects. Play methods look up clips by name in the matching library and do nothing
 * until that library has arrived. The sources exist only after the first Awake. Some overloads
 * skip the libraries and play a clip loaded straight from a bundle.
 */
using UnityEngine;
using System;

namespace ETModel
{
	public class AudioComponent : Component, IAwake
	{
		/// <summary>
		/// Volume used only by PlayDoororZouLuValume, which plays nothing while isSound is false.
		/// </summary>
		public float soundValume;
		public bool isSound;
		/// <summary>
		/// Set to true by PlayClub when it runs before the scene library is loaded; this class
		/// never resets it.
		/// </summary>
		public bool againPlayClub = false;
		/// <summary>
		/// Set only by the first Awake; later instances keep null sources.
		/// </summary>
		public static AudioComponent Instance { get; private set; }
		private GameObject audioGameObject;//管理播放声音的对象

		private AudioSource bgAudioSource;//管理效果声音和背景音乐
		private AudioSource sgAudioSource;

		public AudioSource BackgroundAudioSource
		{
			get
			{
				return bgAudioSource;
			}
		}
		public AudioSource SingleAudioSource
		{
			get
			{
				return sgAudioSource;
			}
		}

		/// <summary>
		/// Each is null until its GetAsset callback stores the loaded library.
		/// </summary>
		private MonoReference sceneAudioReference;
		private MonoReference skillAudioReference;
		private MonoReference roleActionAudioReference;

		public void Awake()
		{
			// A second component's Awake does nothing, so its own play calls would hit null
			// sources; callers go through Instance.
			if (Instance == null)
			{
				Instance = this;
				audioGameObject = new GameObject("AudioSource");
				UnityEngine.Object.DontDestroyOnLoad(audioGameObject);//不被销毁

				bgAudioSource = audioGameObject.AddComponent<AudioSource>();
				// Background tracks repeat until replaced, while the effect source plays each clip
				// once.
				bgAudioSource.loop = true;
				bgAudioSource.clip = null;
				bgAudioSource.playOnAwake = false;

				sgAudioSource = audioGameObject.AddComponent<AudioSource>();
				sgAudioSource.loop = false;
				sgAudioSource.clip = null;
				sgAudioSource.playOnAwake = false;
			}
		}

		/// <summary>
		/// Loads at most once: once the reference is set, calls do nothing. Only the bundle name
		/// reaches GetAsset; assetName appears only in the log. Nothing is awaited, so the method
		/// returns before the library is stored.
		/// </summary>
		public async ETVoid LoadSkillAudioRefernce(string assetbundleName, string assetName)
		{
			if (this.skillAudioReference == null)
			{
				ResourcesComponent.Instance.GetAsset(assetbundleName, (go) =>
				{
					this.skillAudioReference = go.GetMonoReference();
					Log.Info("Loading skill sound effect completed: " + "assetbundleName:" + assetbundleName + "  assetName:" + assetName);
				});
			}
		}

		public async ETVoid LoadRoleActionAudioRefernce(string assetbundleName, string assetName)
		{
			if (this.roleActionAudioReference == null)
			{
				ResourcesComponent.Instance.GetAsset(assetbundleName, (go) =>
				{
					this.roleActionAudioReference = go.GetMonoReference();
					Log.Info("Loading character action sound effect completed: " + "assetbundleName:" + assetbundleName + "  assetName:" + assetName);
				});
			}
		}

		/// <summary>
		/// Unlike the skill and role loaders, this always reloads. The old library is dropped
		/// first, so play calls made during the load find null and return. callBack runs only after
		/// the new library is stored.
		/// </summary>
		public void LoadSceneAudioReference(string assetbundleName, string assetName, Action callBack)
		{
			if (this.sceneAudioReference != null)
			{
				this.sceneAudioReference = null;
			}
			ResourcesComponent.Instance.GetAsset(assetbundleName, (go) =>
			{
				this.sceneAudioReference = go.GetMonoReference();
				Log.Info("Loading scene sound effect completed: " + "assetbundleName:" + assetbundleName + "  assetName:" + assetName);
                callBack?.Invoke();
            });
		}
		/// <summary>
		/// Same reload as the overload above, but without a completion callback.
		/// </summary>
		public void LoadSceneAudioReference(string assetbundleName, string assetName)
		{
			if (this.sceneAudioReference != null)
			{
				this.sceneAudioReference = null;
			}
			ResourcesComponent.Instance.GetAsset(assetbundleName, (go) =>
			{
				this.sceneAudioReference = go.GetMonoReference();
				Log.Info("Loading scene sound effect completed: " + "assetbundleName:" + assetbundleName + "  assetName:" + assetName);
			});
		}


		public void PlaySkill(string clipName,float volumeScale)
		{
			if (this.skillAudioReference == null)
			{
				return;
			}
			AudioClip audioClip = skillAudioReference.GetAudioClip(clipName);
			if (audioClip != null)
			{
				// Pitch is reset because the effect source is shared by every effect method.
				// PlayOneShot layers the clip over any sounds already playing on it.
				sgAudioSource.pitch = 1;
				sgAudioSource.PlayOneShot(audioClip, volumeScale);
			}
		}

		/// <summary>
		/// Uses half volume when no scale is passed.
		/// </summary>
		public void PlayRoleAction(string clipName,float volumeScale=0.5f)
		{
			if (this.roleActionAudioReference == null)
			{
				return;
			}
			AudioClip audioClip = roleActionAudioReference.GetAudioClip(clipName);
			if (audioClip != null)
			{
				sgAudioSource.pitch = 1;
				sgAudioSource.PlayOneShot(audioClip, volumeScale);
			}
		}

		/// <summary>
		/// 开门和走路声音
		/// </summary>
		/// <param name="clipName"></param>
		public void PlayDoororZouLuValume(string clipName)
		{
			if (this.roleActionAudioReference == null)
			{
				return;
			}
			// Both the mute switch and the volume come from fields, not parameters.
			if (isSound)
			{
				AudioClip audioClip = roleActionAudioReference.GetAudioClip(clipName);
				if (audioClip != null)
				{
					sgAudioSource.pitch = 1;
					sgAudioSource.PlayOneShot(audioClip, soundValume);
				}
			}
		}

		/// <summary>
		/// 宝石吸力音效
		/// </summary>
		/// <param name="clipName"></param>
		/// <param name="volumeScale"></param>
		public void PlayGemSound(string clipName, float volumeScale)
        {
			if (this.roleActionAudioReference == null)
			{
				return;
			}
			AudioClip audioClip = roleActionAudioReference.GetAudioClip(clipName);
			if (audioClip != null)
			{
				sgAudioSource.pitch = 1;
				sgAudioSource.PlayOneShot(audioClip, volumeScale);
			}
		}

		public void PlaySG(string clipName, float volumeScale)
		{
			if (this.sceneAudioReference == null)
			{
				return;
			}
			AudioClip audioClip = sceneAudioReference.GetAudioClip(clipName);
			if (audioClip != null)
			{
				sgAudioSource.pitch = 1;
				sgAudioSource.PlayOneShot(audioClip, volumeScale);
			}
		}

		/// <summary>
		/// 音量播放
		/// </summary>
		/// <param name="volumeScale"></param>
		public void PlayClub(float volumeScale)
		{
			if (this.sceneAudioReference == null)
			{
				// The missed play is only recorded, not queued; the flag is the only trace.
				againPlayClub = true;
				return;
			}
			AudioClip audioClip = sceneAudioReference.GetAudioClip("Club");
			if (audioClip != null)
			{
				sgAudioSource.pitch = 1;
				sgAudioSource.PlayOneShot(audioClip, volumeScale);
			}
		}
		public void StopSG()
		{
			// Stops every one-shot on the shared effect source, including skill and role sounds.
			sgAudioSource.Stop();
		}

		public void PlaySG(string clipName, Vector3 point)
		{
			if (this.sceneAudioReference == null)
			{
				return;
			}
			AudioClip audioClip = sceneAudioReference.GetAudioClip(clipName);
			if (audioClip != null)
			{
				sgAudioSource.pitch = 1;
				// PlayClipAtPoint plays through its own temporary source at the world position.
				// The pitch and volume of sgAudioSource do not apply to it, and StopSG cannot stop
				// it.
				AudioSource.PlayClipAtPoint(audioClip, point);
			}
		}

		public void PlayBG(string clipName)
		{
			if (this.sceneAudioReference == null)
			{
				return;
			}
			AudioClip audioClip = sceneAudioReference.GetAudioClip(clipName);
			if (audioClip != null)
			{
				// Replaces whatever background track was playing; the new one loops.
				bgAudioSource.clip = audioClip;
				bgAudioSource.Play();
			}
		}

		public async ETVoid PlaySG(string abName, string audioName)
		{
			// audioName is used only in the error log. The clip is the asset the bundle holds under
			// abName's file name.
			try
			{
				ResourcesComponent.Instance.GetAsset(abName, (UnityEngine.Object obj) =>
				{
					AudioClip res = obj as AudioClip;
					if (res != null)
					{
						sgAudioSource.pitch = 1;
						// Plays at full volume, ignoring soundValume and isSound.
						sgAudioSource.PlayOneShot(res, 1);
					}
				});
			}
			catch (Exception)
			{
				Log.Error("Loading audio error abName:" + abName + " audioName:" + audioName);
				return;
			}
		}

		/// <summary>
		/// Same direct bundle load as the PlaySG overload above, but the clip replaces the looping
		/// background track.
		/// </summary>
		public async ETVoid PlayBG(string abName, string audioName)
		{
			try
			{
				ResourcesComponent.Instance.GetAsset(abName, (UnityEngine.Object obj) =>
				{
					AudioClip clipaudio = obj as AudioClip;
					if (clipaudio != null)
					{
						bgAudioSource.clip = clipaudio;
						bgAudioSource.Play();
					}
				});
			}
			catch (Exception)
			{
				Log.Error("Loading audio error abName:" + abName + " audioName:" + audioName);
				return;
			}
		}
	}
}
