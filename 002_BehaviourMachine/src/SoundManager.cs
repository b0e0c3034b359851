/*
 * Plays background music, sound effects, voices and jingles through a singleton that builds its
 * AudioSources in Awake: one looping BGM source, 16 SE tracks, 16 voice tracks and one jingle
 * source. PrepareSoundResource fills the SE, Jingle and Voice clip lists once from resource packs,
 * and PlaySE or PlayVoice then claims a free track, returning a PlayHandle tied to that exact play
 * through the track's playId. Update runs every frame to fire queued stacked SE, duck the BGM
 * under a jingle, restart looping jingles or run their finish callback, and fade BGM out before
 * starting a queued track. Volumes start from PlayerPrefs values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    /// <summary>
    /// BGM multiplier used while a jingle plays when PlayJingle is given a negative bgmVol.
    /// </summary>
    public const float defaultJingleBGMValue = 0.5f;

    public SoundVolume volume;

    private AudioSource BGMSource;
    public AudioClip BGM;

    /// <summary>
    /// Last id LoadBGM resolved to a clip; it is set before PlayBGM's same-name check, so it can
    /// change even when playback does not.
    /// </summary>
    private int loadedBGMID = 0;

    /// <summary>
    /// These ids load from Resources under Sound/preinstalledbgm; all others come from the bgm_pack
    /// via ResourceManager.
    /// </summary>
    public readonly int[] preinstalledBgmIds = { 3, 25 };

	/// <summary>
	/// PlayHandle.audioTrack splits its combined index at a fixed 16 (SE 0 to 15, voices 16 to 31),
	/// matching these lengths.
	/// </summary>
	internal AudioTrack[] SESources = new AudioTrack[16];
	internal AudioTrack[] VoiceSources = new AudioTrack[16];

    /// <summary>
    /// Keyed by list id (the SE category); Awake puts PreLoadSoundList under key 1, but
    /// PrepareSoundResource clears the dictionary.
    /// </summary>
    public Dictionary<int, SoundListPrefab> SE = new Dictionary<int, SoundListPrefab>();

    public Dictionary<int, VoiceInfo> Voice = new Dictionary<int, VoiceInfo>();

    public SoundListPrefab PreLoadSoundList;

    public SoundListPrefab Jingle;
    public bool JingleLoop = false;
    public float jingleBGMValue = 0.5f;
    private AudioSource JingleSource;
    /// <summary>
    /// Called once and then cleared, from Update when a non-looping jingle ends, from StopJingle,
    /// or from PlayJingle when a new jingle replaces it.
    /// </summary>
    public Action OnJingleFinish;

    /// <summary>
    /// Seconds left in the BGM fade; Update uses it directly as the volume factor, so 0.5 s left
    /// halves the BGM volume.
    /// </summary>
    public float fadeTime = 0f;
    /// <summary>
    /// BGM id queued to start when the fade ends; values above 0 mean pending and -1 means nothing
    /// queued.
    /// </summary>
    public int stackBGMID = 0;
	public float _currentBGMVolume;
    /// <summary>
    /// Key is category * 100 + index, decoded in Update with / 100 and % 100, so index must stay
    /// below 100.
    /// </summary>
    private Dictionary<int, StackedSound> SEStack = new Dictionary<int, StackedSound>();
    public float StackSpawn = 0.25f;

    public bool mute = false;

    /// <summary>
    /// count is the number of plays still owed, and time counts down to the next one.
    /// </summary>
    private class StackedSound
    {
        public int count;
        public float time;

        public StackedSound(int count)
        {
            this.count = count;
            this.time = 0;
        }
    }

    /// <summary>
    /// The constructor sets Voice to 0.88 of SE, but SetSeVolume later makes them equal.
    /// </summary>
    public class SoundVolume
    {
        public bool Mute = false;
        public float BGM = 1f;
        public float Voice = 1f;
        public float SE = 1f;

        public SoundVolume(float bgmVolume, float seVolume)
        {
            BGM = bgmVolume;
            Voice = seVolume * 0.88f;
            SE = seVolume;
        }

        public void SetBgmVolume(float volume)
        {
            BGM = volume;
        }

        public void SetSeVolume(float volume)
        {
            Voice = volume;
            SE = volume;
        }
    }

    /// <summary>
    /// Makes PrepareSoundResource run only once per instance; later calls return without loading
    /// anything.
    /// </summary>
    bool inited = false;

    protected override void Awake()
    {
        base.Awake();

        BGMSource = gameObject.AddComponent<AudioSource>();
        BGMSource.loop = true;

		for (int i = 0; i < SESources.Length; i++) {
			SESources [i] = new AudioTrack (gameObject.AddComponent<AudioSource> ());
		}
		for (int i = 0; i < VoiceSources.Length; i++) {
			VoiceSources [i] = new AudioTrack (gameObject.AddComponent<AudioSource> ());
		}
        JingleSource = gameObject.AddComponent<AudioSource>();
        JingleSource.loop = false;

        if (PreLoadSoundList != null)
        {
            SE.Add(1, PreLoadSoundList);
        }

        // Defaults are 0.35 for BGM and 0.75 for SE when the keys were never saved.
        float bgm = PlayerPrefs.GetFloat("BGM_VOLUME", 0.35f);
        float se = PlayerPrefs.GetFloat("SE_VOLUME", 0.75f);
        volume = new SoundVolume(bgm, se);
	}

    /// <summary>
    /// The clip name is "M" plus an at-least-two-digit id, e.g. 3 gives "M03" and 125 gives "M125";
    /// returns null and leaves loadedBGMID unchanged when nothing is found.
    /// </summary>
    AudioClip LoadBGM(int bgmId)
    {
        AudioClip music = preinstalledBgmIds.Contains(bgmId)
            ? (AudioClip)Resources.Load("Sound/preinstalledbgm/" + "M" + bgmId.ToString("D2"))
            : (AudioClip)ResourceManager.instance.getResource("bgm_pack", "M" + bgmId.ToString("D2"), false);
        if (music)
        {
            loadedBGMID = bgmId;
            return music;
        }
        return null;
    }

    public void PrepareSoundResource(int[] seIds = null, int[] voiceIds = null)
    {
        if (inited)
        {
            return;
        }
        inited = true;

		// Clearing the clip makes isValid false, so node lookups skip these tracks afterwards.
		for (int i = 0, end = SESources.Length; i < end; i++) {
			if (SESources [i].isPlaying) {
				SESources [i].Stop ();
			}
            SESources[i]._audioSource.clip = null;
		}
		for (int i = 0, end = VoiceSources.Length; i < end; i++) {
			if (VoiceSources [i].isPlaying) {
				VoiceSources [i].Stop ();
			}
            VoiceSources[i]._audioSource.clip = null;
		}

        // This also drops the preloaded list 1, which exists afterwards only if 1 is in seIds; a
        // repeated seId makes SE.Add throw ArgumentException.
        SE.Clear();
        if (seIds != null)
        {
            foreach (var seId in seIds)
            {
				UnityEngine.Object ob = ResourceManager.instance.getResource ("se_pack", "se_list_" + seId.ToString ("D2"));
				SoundListPrefab prefab = null; 
				if (ob != null) {
					prefab = ((GameObject)ob).GetComponent<SoundListPrefab> ();
				}
                if (prefab != null)
                {
                    // The new array holds the same clip references and sits on a SoundListPrefab
                    // component added to this GameObject.
                    var clips = new AudioClip[prefab.dataList.Length];
                    for (int i = 0; i < prefab.dataList.Length; i++)
                    {
                        clips[i] = prefab.dataList[i];
                    }

                    SoundListPrefab prefabInAssets = gameObject.AddComponent<SoundListPrefab>();
                    prefabInAssets.dataList = clips;
                    SE.Add(seId, prefabInAssets);
                }
            }
        }

		// The jingle list loads regardless of the arguments; if it is missing, Jingle keeps
		// whatever it held before.
		UnityEngine.Object jingleResource = ResourceManager.instance.getResource ("jingle_pack", "jingle_list");
		SoundListPrefab jinglePrefab = null; 
		if (jingleResource != null) {
			jinglePrefab = ((GameObject)jingleResource).GetComponent<SoundListPrefab> ();
		}
        if (jinglePrefab != null)
        {
            var clips = new AudioClip[jinglePrefab.dataList.Length];
            for (int i = 0; i < jinglePrefab.dataList.Length; i++)
            {
                clips[i] = jinglePrefab.dataList[i];
            }

            Jingle = gameObject.AddComponent<SoundListPrefab>();
            Jingle.dataList = clips;
        }

        Voice.Clear();
        if (voiceIds != null)
        {
            // Ids 1, 2 and 3 expand to 99 list ids each (100 to 198, 200 to 298, 300 to 398);
            // other ids are added only if not already present. Repeating 1, 2 or 3 adds its range
            // twice, and Voice.Add then throws on the duplicate.
            List<int> ids = new List<int>();
            foreach (var voiceId in voiceIds)
            {
                if (voiceId == 1)
                {
                    for (int i = 0; i < 99; i++)
                    {
                        ids.Add(100 + i);
                    }
                }
                else if (voiceId == 2)
                {
                    for (int i = 0; i < 99; i++)
                    {
                        ids.Add(200 + i);
                    }
                }
                else if (voiceId == 3)
                {
                    for (int i = 0; i < 99; i++)
                    {
                        ids.Add(300 + i);
                    }
                }
                else if (!ids.Contains(voiceId))
                {
                    ids.Add(voiceId);
                }
            }
            
            foreach (var voiceId in ids)
            {
				// The list name uses a three-digit id, e.g. 105 gives voice_list_105; lists that
				// fail to load are skipped.
				UnityEngine.Object ob = ResourceManager.instance.getResource ("voice_pack", "voice_list_" + voiceId.ToString ("D3"));
				SoundListPrefab prefab = null; 
				if (ob != null) {
					prefab = ((GameObject)ob).GetComponent<SoundListPrefab> ();
				}
                if (prefab != null)
                {
                    VoiceInfo info = new VoiceInfo();
                    info.voices = new AudioClip[prefab.dataList.Length];
                    for (int i = 0; i < prefab.dataList.Length; i++)
                    {
                        info.voices[i] = prefab.dataList[i];
                    }
                    
                    Voice.Add(voiceId, info);
                }
            }
        }
    }

    void Update()
    {
        // Each due stack plays one copy with no delay, loop or node. Example: three StackSE calls
        // before a frame give count 3, so plays come at about 0, 0.25 and 0.5 s. Entries stay in
        // the dictionary at count 0.
        foreach (KeyValuePair<int, StackedSound> stack in SEStack)
        {
            if (stack.Value != null && stack.Value.count > 0)
            {
                stack.Value.time -= Time.deltaTime;
                if (stack.Value.time <= 0.0f)
                {
                    PlaySE(stack.Key / 100, stack.Key % 100, 0f, false, -1);
                    SEStack[stack.Key].count--;
                    if (SEStack[stack.Key].count > 0)
                    {
                        stack.Value.time += StackSpawn;
                    }
                    else
                    {
                        stack.Value.time = 0;
                    }
                }
            }
        }

        if(volume == null)
        {
            return;
        }

        // A playing jingle ducks the BGM, e.g. 0.35 × 0.5 = 0.175. A finished jingle with a clip
        // and JingleLoop restarts, so its finish callback waits for StopJingle.
        float outputVol = volume.BGM;

        if(JingleSource.isPlaying)
        {
            outputVol *= jingleBGMValue;
        }
        else if(JingleSource.clip != null && JingleLoop)
        {
            JingleSource.Play();
        }
        else if(OnJingleFinish != null)
        {
            OnJingleFinish();
            OnJingleFinish = null;
        }

        //remain fadetime.
        if (fadeTime > 0)
        {
            // The fade factor is the seconds remaining, so fades longer than 1 s keep the factor
            // above 1 until the last second.
            fadeTime -= Time.deltaTime;
            _currentBGMVolume = fadeTime / 1f;
            outputVol *= _currentBGMVolume;

            if (fadeTime <= 0f)
            {
                StopBGM();
                // The > 0 test means a queued id of 0 only fades out and stops, which is what
                // PlayBGMAfterFadeOut's default index does.
                if (stackBGMID > 0)
                {
                    PlayBGM(stackBGMID);
                    stackBGMID = -1;
                }
                fadeTime = 0f;
            }
        }

        // The value computed here is applied every frame and overrides the volume PlayBGM sets.
        if (BGMSource.volume != outputVol)
        {
            BGMSource.volume = outputVol;
        }
    }

    #region BGM

    /// <summary>
    /// Compares against the last loaded id, not the clip actually on the source.
    /// </summary>
    public bool isPlayingBGMID(int index)
    {
        return loadedBGMID == index && BGMSource.isPlaying;
    }

    /// <summary>
    /// While a fade is pending, this reports the queued track, not the one still fading out.
    /// </summary>
    public int GetPlayBGMID()
    {
        if(BGMSource.isPlaying == false)
        {
            return -1;
        }

        if(stackBGMID > 0)
        {
            return stackBGMID;
        }

        if(loadedBGMID > 0)
        {
            return loadedBGMID;
        }

        return -1;
    }

    /// <summary>
    /// Ids outside 0 to 998999... are rejected: any index below 0 or at least 999999 stops the BGM,
    /// and so does a clip that fails to load.
    /// </summary>
    public void PlayBGM(int index)
    {
        if (isPlayingBGMID(index))
        {
            return;
        }
        if (0 > index || 999999 <= index)
        {
            StopBGM();
            return;
        }

        AudioClip bgmclip = LoadBGM(index);
        if (bgmclip == null)
        {
            StopBGM();
            return;
        }

        // An already playing clip with the same name is left running, compared through the names'
        // hash codes.
        if (BGMSource.clip != null && BGMSource.clip.name.GetHashCode() == bgmclip.name.GetHashCode())
        {
            return;
        }

        // During a fade the new id only replaces the queued one; Update starts it when the fade
        // ends.
        if (fadeTime > 0)
        {
            stackBGMID = index;
        }
        else
        {
            fadeTime = 0f;
            BGMSource.Stop();
            BGMSource.clip = bgmclip;
            BGMSource.volume = volume.BGM;
            BGMSource.Play();
            stackBGMID = -1;
        }
    }

    /// <summary>
    /// Fades only when BGM is playing, otherwise it plays at once. A call during a fade restarts
    /// the countdown and replaces the queued id.
    /// </summary>
    public void PlayBGMAfterFadeOut(int index = 0, float fadeTime = 1f)
    {
        if (0 > index)
        {
            return;
        }

        if (isPlayingBGM)
        {
            this.fadeTime = fadeTime;
			_currentBGMVolume = 1;
            stackBGMID = index;
        }
        else
        {
            PlayBGM(index);
        }
    }

    /// <summary>
    /// fadeTime is left unchanged, so a running fade still counts down and can start the queued id.
    /// </summary>
    public void StopBGM()
    {
        BGMSource.Stop();
        BGMSource.clip = null;
    }

    public bool isPlayingBGM
    {
        get
        {
            return (BGMSource && BGMSource.isPlaying);
        }
    }
    #endregion

    #region SE

    /// <summary>
    /// Names that several screens use for SE list 1 (the UI sounds): the list itself, and the
    /// button (1) and cancel (2) clips.
    /// </summary>
    public static class Root { public const int Button = 1; }
    public static class SSTYPE { public const int UI = 1; }
    public static class SEID { public const int SE_button = 1; }
    public static class SE_ID { public const int se_01_uresii2 = 1, se_01_uresii1 = 2; }

    /// <summary>
    /// Plays clip index of SE list 1 (the UI sounds), e.g. PlaySE(1) is the button sound.
    /// </summary>
    public PlayHandle PlaySE(int index) { return PlaySE(1, index); }

    SoundListPrefab GetSEList(int id)
    {
        if (SE != null && SE.ContainsKey(id))
        {
            return SE[id];
        }
        return null;
    }

    public void StackSE(int category, int index)
    {
        // Example: category 2, index 5 gives key 205, which Update replays through PlaySE(2, 5).
        int id = category * 100 + index;
        if (SEStack.ContainsKey(id))
        {
            SEStack[id].count++;
        }
        else
        {
            SEStack.Add(id, new StackedSound(1));
        }
    }

	/// <summary>
	/// Returns null when the list or index is missing, or when the same clip started less than
	/// notPlaySoundTime ago (real time, unaffected by timeScale). nodeId lets GetSENode, StopSENode
	/// and StopSENodeViewId find the sound later.
	/// </summary>
	public PlayHandle PlaySE(int category, int index, float delay = 0f, bool loop = false, int nodeId = -1, float notPlaySoundTime = 0.05f)
    {
        var prefab = GetSEList(category);
        if (prefab == null)
        {
            return null;
        }
        if (0 > index || prefab.dataList.Length <= index)
        {
            return null;
        }

        var clip = prefab.dataList[index];

		int sameCount = 0, playingCount = 0;
		for (int i = 0, end = SESources.Length; i < end; i++) {
            AudioTrack source = SESources[i];
			if (source.isPlaying) {
				playingCount++;
                if (source.isSame(clip)) 
                {
					if (Time.realtimeSinceStartup - source.timeWhenPlay < notPlaySoundTime) {
                        return null;
                    }
                    sameCount++;
                }
			}
		}

		// Caps copies of one clip at three: with 4 playing, the 2 oldest stop, leaving 2 plus the
		// new one. Otherwise, when all 16 tracks are busy, the oldest sound is stopped.
		if (sameCount >= 3) {
			SESources.Where (c => c.isPlaying && c.isSame (clip)).OrderBy (c => c.timeWhenPlay).Take (sameCount - 2).Each (c => {
				c.Stop ();
			});
		}
		else if (playingCount >= SESources.Length) {
			SESources.Where (c => c.isPlaying).OrderBy (c => c.timeWhenPlay).First ().Stop ();
		}

		// The returned handle's index is the track's slot in SESources.
		for (int i = 0, end = SESources.Length; i < end; i++) {
            AudioTrack source = SESources[i];
			if (!source.isPlaying) {
				source.Play (nodeId, loop, clip, volume.SE, delay);
				return new PlayHandle (i, source);
			}
		}
		return null;
	}

	public void StopAllSE()
	{
		foreach(var s in SESources){
			s.Stop ();
		}
	}
	/// <summary>
	/// Searches SE tracks first, then voice tracks, whose handle index is offset by
	/// SESources.Length. isValid needs a clip, so tracks cleared by Stop never match, but ones that
	/// simply finished still can.
	/// </summary>
	public PlayHandle GetSENode(int id)
    {
		for (int i = 0, end = SESources.Length; i < end; i++) {
            AudioTrack source = SESources[i];
            if (source.isValid() && source.nodeId == id) {
				return new PlayHandle (i, source);
			}
        }
		for (int i = 0, end = VoiceSources.Length; i < end; i++) {
            AudioTrack source = VoiceSources[i];
			if (source.isValid() && source.nodeId == id) {
				return new PlayHandle (i + SESources.Length, source);
			}
        }
		return null;
    }

    public void StopSENode(int id)
    {
		foreach (var source in SESources)
        {
            if (source.isValid() && source.nodeId == id)
            {
                source.Stop();
            }
        }
        foreach (var source in VoiceSources)
        {
            if (source.isValid() && source.nodeId == id)
            {
                source.Stop();
            }
        }
    }

	/// <summary>
	/// Matches nodeId / 1000, e.g. node 12034 belongs to view 12. Skipping 0 keeps nodes below
	/// 1000, including the default -1 (which also divides to 0), from all being stopped.
	/// </summary>
	public void StopSENodeViewId(int viewId)
	{
		if (viewId == 0) {
			return;
		}

		foreach (var source in SESources)
		{
			if (source.isValid() && source.nodeId / 1000 == viewId)
			{
				source.Stop();
			}
		}
		foreach (var source in VoiceSources)
		{
			if (source.isValid() && source.nodeId / 1000 == viewId)
			{
				source.Stop();
			}
		}
	}
    #endregion

    /// <summary>
    /// index is 1-based, e.g. 1 plays voices[0], and also becomes the track's nodeId. Unlike
    /// PlaySE, it never stops a playing track: it returns null when all voice tracks are busy or
    /// four copies of the clip are already playing.
    /// </summary>
    public PlayHandle PlayVoice(int infoId, int index)
    {
        if(Voice == null)
        {
            return null;
        }
		if (Voice.ContainsKey(infoId) && 0 < index && index <= Voice[infoId].voices.Length) {
			AudioClip clip = Voice[infoId].voices[index - 1];
			int sameCount = 0, playingCount = 0;
			foreach (AudioTrack source in VoiceSources) {
				if (source.isPlaying) {
					playingCount++;
					if (source.isSame(clip)) {
						sameCount++;
					}
				}
			}
            if (sameCount >= 4 || playingCount >= VoiceSources.Length)
            {
                return null;
            }

			for (int i = 0, end = VoiceSources.Length; i < end; i++) {
				AudioTrack source = VoiceSources[i];
				if (!source.isPlaying) {
					source.Play (index, false, clip, volume.Voice, 0);
					return new PlayHandle (i + SESources.Length, source);
				}
			}
		}
		return null;
    }

    /// <summary>
    /// Example: a man with type 5 gives 105 and a woman gives 205, inside the ranges that voice ids
    /// 1 and 2 expand to.
    /// </summary>
    public static int GenderVoiceTypeId(bool isMan, int type)
    {
        return (isMan ? 100 : 200) + type;
    }

    /// <summary>
    /// キャラボイスをランダムで再生
    /// </summary>
    public void PlayRandomVoice(int category, RandomVoiceInfo.RANDOM_KEYS key)
    {
        PlayVoice(category, RandomVoiceInfo.GetRandIndex(key));
    }

    public void StopAllVoices()
    {
        foreach (var source in VoiceSources)
        {
            source.Stop();
        }
    }

    /// <summary>
    /// With no jingle list, OnFinish runs at once. An out-of-range index returns without calling
    /// it, though the BGM factor and loop flag are already changed. Replaying the clip already
    /// playing also returns, and the new OnFinish is dropped.
    /// </summary>
    public void PlayJingle(int index, System.Action OnFinish = null, float bgmVol = -1f, bool isLoop = false)
    {
        if (Jingle == null)
        {
            if(OnFinish != null)
            {
                OnFinish();
            }
            return;
        }
        if (bgmVol < 0f)
        {
            bgmVol = defaultJingleBGMValue;
        }
        jingleBGMValue = bgmVol;
        JingleLoop = isLoop;

        if (0 > index || Jingle.dataList.Length <= index)
        {
            return;
        }

        if (JingleSource.isPlaying && JingleSource.clip == Jingle.dataList[index])
        {
            return;
        }

        if (OnJingleFinish != null)
        {
            // Cleared before the call, so the previous callback runs only once even if it
            // re-enters the jingle methods.
            Action onfinish = OnJingleFinish;
            OnJingleFinish = null;
            onfinish();
        }
        OnJingleFinish = OnFinish;
        JingleSource.Stop();
        JingleSource.clip = Jingle.dataList[index];
        // The jingle uses the SE volume, not a volume of its own.
        JingleSource.volume = volume.SE;
        JingleSource.Play();
    }

    /// <summary>
    /// LeanTween takes the jingle volume from its current level to 0 over 1 s and then calls
    /// StopJingle; the BGM stays ducked while it fades.
    /// </summary>
    public void FadeJingle()
    {
        if (JingleSource.isPlaying)
        {
            LeanTween.value(gameObject, (float val, object obj)=>{
                JingleSource.volume = val;
            }, JingleSource.volume, 0f, 1f).setOnComplete(()=>{
                StopJingle();
            });
        }
    }

    /// <summary>
    /// Clearing the clip stops Update's loop branch from restarting it; JingleLoop is reset only
    /// when a callback is pending.
    /// </summary>
    public void StopJingle()
    {
        JingleSource.Stop();
        JingleSource.clip = null;
        if (OnJingleFinish != null)
        {
            JingleLoop = false;
            OnJingleFinish();
            OnJingleFinish = null;
        }
    }

    /// <summary>
    /// Not written back to PlayerPrefs here; Update applies the new BGM level on the next frame.
    /// </summary>
    public void SetBgmVolume(float volume)
    {
        this.volume.SetBgmVolume(volume);
    }

    /// <summary>
    /// Affects only tracks started afterwards, since playing tracks keep the volume they were
    /// given.
    /// </summary>
    public void SetSeVolume(float volume)
    {
        this.volume.SetSeVolume(volume);
    }

	/// <summary>
	/// Points to a track by combined index plus the playId it had when started. Once the track
	/// plays something else, playId differs, so isPlaying returns false and Stop does nothing.
	/// </summary>
	public class PlayHandle
	{
		int _trackIndex;
		int _playId;
		internal PlayHandle(int index, AudioTrack track)
		{
			_trackIndex = index;
			_playId = track.playId;
		}

		public bool isPlaying {
			get { 
				AudioSource source = audioSource;
				if (source != null) {
					return source.isPlaying;
				}
				return false;
			}
		}
		public void Stop(){
			AudioSource source = audioSource;
			if (source != null) {
				source.Stop ();
				source.clip = null;
			}
		}

		public int playId { get { return _playId; } }

		AudioTrack audioTrack {
			get { 
				if (SingletonMonoBehaviour<SoundManager>.hasInstance 
					&& 0 <= _trackIndex && _trackIndex < SingletonMonoBehaviour<SoundManager>.instance.SESources.Length + SingletonMonoBehaviour<SoundManager>.instance.VoiceSources.Length) 
				{
					// Indexes above 15 map to VoiceSources[index - 16], the rest to SESources.
					return _trackIndex > 15 
						? SingletonMonoBehaviour<SoundManager>.instance.VoiceSources[_trackIndex - 16] 
						: SingletonMonoBehaviour<SoundManager>.instance.SESources[_trackIndex];
				}
				return null;
			}
		}
		AudioSource audioSource {
			get { 
				AudioTrack track = audioTrack;
				if (track != null && track._audioSource != null && track.playId == _playId) {
					return track._audioSource;
				}
				return null;
			}
		}
	}
	/// <summary>
	/// Wraps one AudioSource; playId goes up on every Play, which lets old PlayHandles detect
	/// reuse.
	/// </summary>
	internal class AudioTrack
	{
		private int _playId = 0;
		private int _nodeId = 0;
		private float _timeWhenPlay = 0f;
		internal AudioSource _audioSource = null;
		public AudioTrack(AudioSource source)
		{
			this._audioSource = source;
		}

		/// <summary>
		/// Stop clears the clip, but a sound that ends by itself keeps it, so it still counts as
		/// valid.
		/// </summary>
		public bool isValid()
		{
			return this._audioSource.clip != null;
		}
		public bool isSame(AudioClip clip)
		{
			return this._audioSource.clip == clip;
		}
		public bool isPlaying 
		{ 
			get 
			{ 
				return this._audioSource.isPlaying;
			} 
		}

		public void Play(int nodeId, bool loop, AudioClip clip, float volume, float delay)
		{
			_playId++;
			_nodeId = nodeId;
			this._timeWhenPlay = Time.realtimeSinceStartup;
			this._audioSource.clip = clip;
			if (delay > 0f) {
				this._audioSource.PlayDelayed (delay);
			}
			else {
				this._audioSource.Play ();
			}
			this._audioSource.volume = volume;
			this._audioSource.loop = loop;
		}
		public void Stop(){
			this._audioSource.Stop ();
			this._audioSource.clip = null;
		}

		public int playId { get { return _playId; } }
		public int nodeId { get { return _nodeId; } }
		public float timeWhenPlay { get { return _timeWhenPlay; } }

	}
}
