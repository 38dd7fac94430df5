/*
 * Manages audio volumes and background music: Init loads saved volumes and builds one looping
 * music source, AddSound and RemoveSound spawn and destroy SoundLogic children, and ChangeBGM or
 * ClearBgm set soundState. update() steps through that state, fading the old track out before
 * switching or stopping and the new one in up to musicVolume. Volumes are saved as 0–100 values
 * and held here as 0–1 fractions.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
	[HideInInspector]
	public float soundVolume;
	[HideInInspector]
	public float musicVolume;
	List<SoundLogic> soundList;
	GameObject soundPrefab;
	string bgmName;
	AudioSource bgmSource;
	AudioClip nextAudio;

	/// <summary>
	/// "clear" fades music down, "start" fades it up, and "ready" holds it steady.
	/// </summary>
	string soundState;
	public int eventSoundEffectRandomSeed;

	void Update () {
		if(Input.GetKeyDown(KeyCode.Q) && GameManager.CheckDebug()){
			ChangeBGM("story");
		}else if(Input.GetKeyDown(KeyCode.W) && GameManager.CheckDebug()){
			ChangeBGM("village");
		}else if(Input.GetKeyDown(KeyCode.E) && GameManager.CheckDebug()){
		}else if(Input.GetKeyDown(KeyCode.R) && GameManager.CheckDebug()){
		}
	}

	public void Init(){
		soundList = new List<SoundLogic>();
		soundPrefab = (GameObject)Resources.Load("Prefab/AudioSourcePrefab");

		// An empty soundFirstInit key marks the first run, which starts both volumes at full;
		// later runs scale the saved values, so a stored 80 becomes 0.8.
		if(string.IsNullOrEmpty(PlayerPrefs.GetString("soundFirstInit"))){
			soundVolume = 1;
			musicVolume = 1;
			PlayerPrefs.SetString("soundFirstInit","init");
		}else{
			soundVolume = 0.01f * PlayerPrefs.GetFloat("soundVolume");
			musicVolume = 0.01f * PlayerPrefs.GetFloat("musicVolume");
		}

		GameObject go = NGUITools.AddChild(this.gameObject, soundPrefab);
		bgmSource = go.GetComponent<AudioSource>();
		bgmSource.clip = null;
		bgmSource.volume = GameSetting.gameManager.soundManager.musicVolume;
		bgmSource.loop = true;
	}

	public void ChangeBgmVolume(float p_Volume,bool l_NeedSave = true){
		musicVolume = 0.01f * p_Volume;
		if(l_NeedSave){
			PlayerPrefs.SetFloat ("musicVolume", p_Volume);
		}
		if(bgmSource==null){
			return;
		}
		bgmSource.volume = musicVolume;
	}

	public void ChangeSoundVolume(float p_Volume,bool l_NeedSave = true){
		soundVolume = 0.01f * p_Volume;
		if(l_NeedSave){
			PlayerPrefs.SetFloat ("soundVolume", p_Volume);
		}
		if(soundList!=null && soundList.Count>0){
			foreach(SoundLogic tempLogic in soundList){
				tempLogic.audioSource.volume = soundVolume;
			}
		}
	}

	public void ChangeBGM(string p_BGMName){
		// Asking for the track already set does nothing, so repeated calls don't restart it.
		if(bgmName==p_BGMName){
			return;
		}
		AudioClip m_AudioClip = ((AudioClip)Resources.Load("Prefab/music/" + p_BGMName));
		if(m_AudioClip == null)
		{
			Debug.LogError("找不到音效资源：" + p_BGMName);
			return;;
		}
		nextAudio = null;
		bgmName = p_BGMName;
		// With a track loaded, the new clip waits in nextAudio while update fades the old one out;
		// with none loaded, it starts at volume 0 and fades in.
		if(bgmSource.clip!=null){
			nextAudio = m_AudioClip;
			soundState = "clear";
		}else{
			bgmSource.clip = m_AudioClip;
			soundState = "start";
			bgmSource.volume = 0;
			bgmSource.Play();
		}
	}

	public void ClearBgm(){
		nextAudio = null;
		bgmName = string.Empty;
		if(bgmSource!=null && bgmSource.clip!=null){
			soundState = "clear";
		}
	}

	public void RemoveSound(SoundLogic p_TargetLogic){
		// Returns right after removing, because changing a List during foreach would throw on the
		// next step.
		foreach(SoundLogic tempLogic in soundList){
			if(tempLogic==p_TargetLogic){
				NGUITools.Destroy(tempLogic.gameObject);
				soundList.Remove(tempLogic);
				return;
			}
		}
	}


	public void PlayEnterEventSoundEffect(){
		// A fixed seed makes every call pick the same clip for a given eventSoundEffectRandomSeed;
		// Range(0,12) yields 0–11, and 11 falls to the default.
		Random.seed = eventSoundEffectRandomSeed;
		int m_Seed = Random.Range(0, 12);

		switch(m_Seed){
		case 0:
			AddSound("mse_01",true,false);
			break;
		case 1:
			AddSound("mse_02",true,false);
			break;
		case 2:
			AddSound("mse_03",true,false);
			break;
		case 3:
			AddSound("mse_12",true,false);
			break;
		case 4:
			AddSound("mse_05",true,false);
			break;
		case 5:
			AddSound("mse_06",true,false);
			break;
		case 6:
			AddSound("mse_07",true,false);
			break;
		case 7:
			AddSound("mse_08",true,false);
			break;
		case 8:
			AddSound("mse_09",true,false);
			break;
		case 9:
			AddSound("mse_10",true,false);
			break;
		case 10:
			AddSound("mse_11",true,false);
			break;
		default:
			AddSound("mse_09",true,false);
			break;
		}
	}


	public SoundLogic AddSound(string p_PrefabName,bool p_IsEffect = true,bool p_IsLoop = false,float p_HideTIme = -1){
		if(soundPrefab==null)
		{
			return null;
		}
		GameObject go = NGUITools.AddChild(this.gameObject, soundPrefab);
		SoundLogic tempLogic = go.GetComponent<SoundLogic>();
		tempLogic.Init(p_PrefabName,p_IsEffect,p_IsLoop,p_HideTIme);
		soundList.Add(tempLogic);
		return tempLogic;
	}

	/// <summary>
	/// Unity does not call this lowercase method by itself, so the fades advance only on frames
	/// where it is invoked.
	/// </summary>
	public void update()
	{
		if(soundState=="clear"){
			// Drops about one unit per second; below 0.01 the queued clip starts fading in, or
			// with none queued the source stops and empties.
			bgmSource.volume -= Time.deltaTime;
			if(bgmSource.volume < 0.01f){
				if(nextAudio != null){
					soundState = "start";
					bgmSource.clip = nextAudio;
					nextAudio = null;
					bgmSource.Play();
				}else{
					soundState = "ready";
					bgmSource.Stop();
					bgmSource.clip = null;
				}
			}
		}
		if(soundState=="start"){
			if(bgmSource.volume >= musicVolume){
				bgmSource.volume = musicVolume;
				soundState = "ready";
			}else{
				// Rises half a unit per second, so reaching 0.8 takes about 1.6 seconds; it is
				// then clamped to musicVolume.
				bgmSource.volume += Time.deltaTime*0.5f;
			}
		}
	}

}
