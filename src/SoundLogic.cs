/*
 * Plays one clip on a spawned audio object: Init loads the clip from Resources under Prefab/music,
 * takes the effect or music volume from the sound manager and starts it. Update fades the clip
 * after an optional delay and asks the manager to remove it once a non-looping clip has stopped.
 */
using UnityEngine;

public class SoundLogic : MonoBehaviour {
	[HideInInspector]
	public AudioSource audioSource;
	[HideInInspector]
	public bool isEffect;
	[HideInInspector]
	public bool isRepeat;
	[HideInInspector]
	public int id;
	float hideSoundTime = -1;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(hideSoundTime>0){
			if(Time.time>hideSoundTime){
				if(audioSource!=null){
					audioSource.volume -= Time.deltaTime;
				}
			}
		}

		if(audioSource!=null && audioSource.isPlaying==false && audioSource.loop ==false){
			GameSetting.gameManager.soundManager.RemoveSound(this);
		}
	}

	public void Init(string p_PrefabName,bool p_IsEffect,bool p_IsLoop,float p_HideTime = -1){
		AudioClip m_AudioClip = ((AudioClip)Resources.Load("Prefab/music/" + p_PrefabName));
		if(m_AudioClip == null)
		{
			Debug.LogError("找不到音效资源：" + p_PrefabName);
			return;;
		}

		// A negative hide time stays negative, so no fade runs; a hide time of 2 given at time 10
		// starts fading at 12, losing about one volume unit per second.
		if(p_HideTime<0){
			hideSoundTime = p_HideTime;
		}else{
			hideSoundTime = Time.time + p_HideTime;
		}


		audioSource = this.transform.GetComponent<AudioSource>();
		audioSource.clip = m_AudioClip;
		audioSource.loop = p_IsLoop;
		if(p_IsEffect){
			audioSource.volume = GameSetting.gameManager.soundManager.soundVolume;
		}else{
			audioSource.volume = GameSetting.gameManager.soundManager.musicVolume;
		}
		audioSource.Play ();
	}
}
