/*
 * Loads a sound table from the "sound" XML text asset, keeps each entry as a ClipData by name, and
 * plays clips through AudioSource components added to the manager's own GameObject. One-shot
 * sounds reuse pooled AudioSourceData entries that have finished playing. Looping sounds get a
 * dedicated AudioControl that the caller holds and that removes itself when stopped or faded out.
 * The static wrappers forward to the singleton instance. Playback only warns, and does not block,
 * until loading has moved the state to Idle.
 */
using System;
using System.Xml;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : GameSingleton<SoundManager> {
// EVENT
	#region EVNET

#endregion
// STATIC MENBER
	#region STATIC MENBER
	private enum eSoundDesc
	{
		/// <summary>
		/// Each value is the position of a child element within one sound entry, so the XML must
		/// list the name, then the file path, then the volume.
		/// </summary>
		Clip_Name,		/// 사운드 이름
		Clip_FileName,	/// 파일 경로 
		Clip_Volume,	/// 음의 크기
	}

	/// <summary>
	/// The state only moves forward: None until _InitResource, Loading while clips are counted in,
	/// then Idle; nothing resets it, so initialisation runs once.
	/// </summary>
	public enum eState {
		None,
		Loading,
		Idle,
	}

	private const int c_Start_Line = 1;		// 작성된 파일에서 본격적인 데이터가 시작되는 줄
#endregion
// MENBER
	#region MENBER
	private eState m_State;
	
	/// <summary>
	/// max is the number of sound entries in the XML; cnt counts finished clip loads, and Update
	/// compares the two to leave Loading.
	/// </summary>
	private int max;
	private int cnt;

	/// <summary>
	/// Holds reusable pooled sources and per-request AudioControls together; it is public so
	/// AudioControl.Remove can take itself out.
	/// </summary>
	public List<AudioSourceData> m_audioList = new List<AudioSourceData>();
	/// <summary>
	/// Keyed by sound name; a later entry with the same name replaces the earlier one.
	/// </summary>
	private Dictionary<string, ClipData> m_ClipList = new Dictionary<string, ClipData>();
#endregion
// PROPERTIES
	#region PROPERTIES
	public eState state { get { return m_State; } }
#endregion
// GRAPHIC UPDATE
	#region UNITY GRAPHIC
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// With zero entries, max and cnt are both 0, so the state still becomes Idle on the first
		// Update.
		if(m_State == eState.Loading && cnt == max)
			m_State = eState.Idle;

		for (int i = 0; i < m_audioList.Count; ++i)
		{
			// Drives fade events on AudioControls each frame; pooled entries do nothing here.
			m_audioList[i].Update();
		}
	}
#endregion
// EVENT CALL BACK
	#region EVENT CALL BACK

#endregion
// INSTANCE
	#region STATIC FUNCTION
	public static void InitResource(){
		instance._InitResource();
	}

	/// <summary>
	/// Loop is set before FadeIn, which starts playback from zero volume; the returned control lets
	/// the caller stop or fade it out later, and it is null for an unknown name.
	/// </summary>
	public static AudioControl PlaySoundLoopFadeIn(string name, float time)
	{
		var control = instance._GetAudioControl(name);
		if(control == null)
			return null;
		control.audioSource.loop = true;
		control.FadeIn(time);
		return control;
	}

	public static AudioControl PlaySoundLoop(string name)
	{
		var control = instance._GetAudioControl(name);
		if(control == null)
			return null;
		control.audioSource.loop = true;
		control.Play();
		return control;
	}

	public static void PlaySound(string name){
		instance._Play(name);
	}
	
	public static void StopAll(){
		instance._StopAll();
	}

	public static void StopFromName(string name){
		instance._StopFromName(name);
	}

	/// <summary>
	/// 비어 있는 사운드소스 데이터 얻기
	/// </summary>
	/// <returns>The empty audio source.</returns>
	public AudioSourceData getEmptyAudioSource(){
		// Only managed (pooled) entries that are not playing are reused, so an AudioControl is
		// never handed out here.
		for (int i = 0; i < m_audioList.Count; ++i) {
			if(m_audioList[i].isManaged && !m_audioList[i].isPlaying)
				return m_audioList[i];
		}

		// The pool only grows: each new entry adds another AudioSource component to this
		// GameObject.
		var new_Source = new AudioSourceData();
		m_audioList.Add(new_Source);
		return new_Source;
	}

	private void _Play(string name){
		// The warning does not return, so playback is still tried before loading ends.
		if(m_State != eState.Idle) {
			Debug.LogWarning("사운드 초기화가 되지 않은 상태입니다.");
		}
		if(m_ClipList.ContainsKey(name))
		{
			var Source = instance.getEmptyAudioSource();
			m_ClipList[name].Play(Source);
		}
		else
		{
			Debug.LogWarning(name + "라는 이름을 가진 사운드가 없습니다. 다시 확인해주세요.");
		}
	}

	private AudioControl _GetAudioControl(string name)
	{
		AudioControl control = null;
		if(m_State != eState.Idle) {
			Debug.LogWarning("사운드 초기화가 되지 않은 상태입니다.");
		}
		if(m_ClipList.ContainsKey(name))
		{
			// Looping sounds get their own AudioControl outside the reuse pool; it stays in
			// m_audioList until Remove runs, when it is stopped or at the end of a fade-out.
			control = new AudioControl();
			m_audioList.Add(control);
			m_ClipList[name].SetAudioSource(control);
		}
		else
		{
			Debug.LogWarning(name + "라는 이름을 가진 사운드가 없습니다. 다시 확인해주세요.");
		}
		return control;
	}

	private void _StopAll(){
		if(m_State != eState.Idle) {
			Debug.LogWarning("사운드 초기화가 되지 않은 상태입니다.");
		}

		// Stops pooled sources and controls alike; a stopped control also removes itself and its
		// AudioSource, so the list is walked from the end.
		for (int i = m_audioList.Count - 1; i >= 0; --i) {
			m_audioList[i].Stop();
		}
	}

	private void _StopFromName(string name){
		if(m_State != eState.Idle) {
			Debug.LogWarning("사운드 초기화가 되지 않은 상태입니다.");
		}
		
		if(m_ClipList.ContainsKey(name))
		{
			for (int i = m_audioList.Count - 1; i >= 0; --i) {
				// Pooled entries that have never played a clip have null data and are skipped.
				if(m_audioList[i].data != null && m_audioList[i].data.name == name) {
					m_audioList[i].Stop();
				}
			}
		}
		else
		{
			Debug.LogWarning(name + "라는 이름을 가진 사운드가 없습니다. 다시 확인해주세요.");
		}
	}

	private AudioSource AddAudioSource(){
		return gameObject.AddComponent<AudioSource>();
	}
#endregion

	public void _InitResource(){
		if(m_State != eState.None)
			return;

		m_State = eState.Loading;
		XmlDocument doc = new XmlDocument();
		
		TextAsset temp = Resources.Load("sound") as TextAsset;
		doc.LoadXml(temp.text);
		
		// LastChild is taken as the root element, which passes over a leading XML declaration.
		var node = doc.LastChild;
		
		max = node.ChildNodes.Count;
		for (int i = 0; i < node.ChildNodes.Count; ++i) {
		
			var desc = node.ChildNodes.Item(i).ChildNodes;
			
			string name = desc.Item((int)eSoundDesc.Clip_Name).InnerText;
			string fileName = desc.Item((int)eSoundDesc.Clip_FileName).InnerText;
			string volume = desc.Item((int)eSoundDesc.Clip_Volume).InnerText;
			
			if(m_ClipList.ContainsKey(name)) {
				Debug.LogWarning(name + "의 이름을 가진 클립이 이미 존재합니다.");
			}
			
			// Invariant culture makes "0.5" parse the same whatever the device locale is.
			var clip = new ClipData(name, fileName, float.Parse(volume, CultureInfo.InvariantCulture));
			// A coroutine runs up to its first yield inside StartCoroutine, so the clip is loaded
			// and cnt is raised before the loop continues.
			StartCoroutine(Coroutine_SoundClip_Loading(clip));
			m_ClipList[name] = clip;
		}
	}

	/// <summary>
	/// 오디오 데이터 로딩
	/// </summary>
	/// <returns>The sound clip load.</returns>
	/// <param name="clip">Clip.</param>
	public IEnumerator Coroutine_SoundClip_Loading(ClipData clip){
		AudioClip audioClip = null;
		
		// Resources.Load takes paths without extensions: "Sfx/hit.wav" becomes "Sfx/hit", and a
		// path with no dot is used as is.
		int extIndex = clip.filePath.LastIndexOf('.');
		audioClip = Resources.Load(extIndex < 0 ? clip.filePath : clip.filePath.Substring(0, extIndex)) as AudioClip;
		if(audioClip == null)
			Debug.LogWarning(clip.filePath + "의 클립을 읽지 못했습니다.");
		
		clip.SetClip(audioClip);
		// The count is raised even when the load failed, so Loading still ends.
		cnt++;
		yield return 0;
	}

	public override void Init() {
	}

	/// <summary>
	/// 이벤트
	/// </summary>
	public abstract class AudioEvent{
		public virtual void Update(){}
	}

	/// <summary>
	/// 이벤트 페이드인
	/// </summary>
	public class AudioEventFadeIn : AudioEvent{
		private AudioControl 	m_Control;
		private float 			m_Time;
		private float 			m_Elapsed;
		
		public AudioEventFadeIn(AudioControl control, float time){
			m_Control = control;
			// The fade starts from silence; the constructor runs before Play is called in FadeIn.
			m_Control.volume = 0.0f;
			m_Time = time;
			m_Elapsed = time;
		}
		
		public override void Update ()
		{
			m_Elapsed -= Time.deltaTime;
			if(m_Elapsed < 0.0f){
				m_Elapsed = 0.0f;
				m_Control.RemoveEvent();
			}
			
			// m_Elapsed counts down from m_Time. With time 2, clip volume 0.8 and 0.5 s passed:
			// 0.8 * (1 - 1.5/2) = 0.2; once clamped to 0, the volume reaches the full 0.8.
			m_Control.volume = m_Control.data.volume * (1.0f - m_Elapsed / m_Time);
		}
	}

	/// <summary>
	/// 이벤트 페이드 아웃
	/// </summary>
	public class AudioEventFadeOut : AudioEvent{
		private AudioControl 	m_Control;
		private float 			m_Time;
		private float 			m_Elapsed;
		
		public AudioEventFadeOut(AudioControl control, float time){
			m_Control = control;
			m_Time = time;
			m_Elapsed = time;
		}
		
		public override void Update () {
			m_Elapsed -= Time.deltaTime;
			if(m_Elapsed < 0.0f){
				m_Elapsed = 0.0f;
				m_Control.RemoveEvent();
				// The end of a fade-out ends the control itself, taking it out of m_audioList and
				// destroying its AudioSource.
				m_Control.Remove();
			}
			
			// With time 2, clip volume 0.8 and 0.5 s passed: 0.8 * 1.5 / 2 = 0.6.
			m_Control.volume = m_Control.data.volume * m_Elapsed / m_Time;
		}
	}

	/// <summary>
	/// 오디오 소스 인터페이스
	/// </summary>
	public class AudioSourceData {
		protected AudioSource m_AudioSource;
		protected ClipData m_Data;

		public AudioSourceData(){
			// Every instance, pooled or AudioControl, adds its own AudioSource component to the
			// singleton's GameObject.
			m_AudioSource = GameSingleton<SoundManager>.instance.AddAudioSource();
			m_AudioSource.playOnAwake = false;
			m_AudioSource.loop = false;
			m_AudioSource.panLevel = 0; 		// 소리 크기 distance가 상관업음 
		}

		public AudioSource audioSource{get { return m_AudioSource; }}
		public ClipData data {
			get { return m_Data; }
			// Setting the data copies the clip and its configured volume onto the AudioSource;
			// null clears only the clip.
			set { 
				m_Data = value;
				if(m_Data != null) { 
					m_AudioSource.clip = m_Data.clip;
					m_AudioSource.volume = m_Data.volume;
				} else {
					m_AudioSource.clip = null;
				}
			}
		}

		public virtual void Play(){
			m_AudioSource.Play();
		}
		public virtual void Stop(){
			m_AudioSource.Stop();
		}

		public virtual void Update(){}

		/// <summary>
		/// True makes the entry reusable by getEmptyAudioSource once it stops playing.
		/// </summary>
		public virtual bool isManaged {get {return true;}}
		public virtual bool isPlaying {get {return m_AudioSource.isPlaying;}}
		public virtual float volume {get {return m_AudioSource.volume;} set {m_AudioSource.volume = value;}}
	}

	/// <summary>
	/// 사운드 클립 데이터
	/// </summary>
	public class ClipData {
		private string m_Name;
		private string m_FileName;
		private float m_fVolume;
		private AudioClip m_Clip;

		public ClipData(string name, string fileName, float volume) {
			m_Name = name;
			m_FileName = fileName;
			m_fVolume = volume;
		}

		public void SetClip(AudioClip clip){
			m_Clip = clip;
		}

		public void SetAudioSource(AudioSourceData source){
			source.data = this;
		}

		public void Play(AudioSourceData source) {
			source.data = this;
			source.Play();
		}

		public AudioClip clip 	{ get { return m_Clip; } }
		public string name 		{ get { return m_Name; } }
		public string filePath 	{ get { return m_FileName; } }
		public float volume 	{ get { return m_fVolume; } }
	}

	/// <summary>
	/// 오디오 소스 자식 데이터.
	/// </summary>
	public class AudioControl : AudioSourceData {
		private AudioEvent m_Event;

		public AudioControl(){
		}

		/// <summary>
		/// 오디오 소스를 지운다.
		/// </summary>
		public virtual void Remove(){
			m_Event = null;
			GameSingleton<SoundManager>.instance.m_audioList.Remove(this);
			GameObject.Destroy(m_AudioSource);
		}

		public void RemoveEvent(){
			m_Event = null;
		}

		/// <summary>
		/// Stopping ends the control for good, because Remove destroys its AudioSource.
		/// </summary>
		public override void Stop(){
			base.Stop();
			Remove();
		}

		public virtual void FadeIn(float time){
			m_Event = new AudioEventFadeIn(this, time);
			Play();
		}

		/// <summary>
		/// Playback is not started here; the fade only lowers the volume of what is already playing
		/// and then removes the control.
		/// </summary>
		public virtual void FadeOut(float time){
			m_Event = new AudioEventFadeOut(this, time);
		}

		public override bool isManaged {get {return false;}}

		public override void Update ()
		{
			// At most one event runs at a time; a new FadeIn or FadeOut replaces the current one.
			if(m_Event != null)
				m_Event.Update();
		}
	}
}
