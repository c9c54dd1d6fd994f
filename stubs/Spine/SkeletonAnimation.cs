// Stands in for Spine's SkeletonAnimation: each animation plays in no time, Complete is raised on the next Update.
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	public string initialSkinName;
	public string _animationName;
	public Spine.AnimationState state;
	bool playing;

	public string animationName
	{
		get { return _animationName; }
		set
		{
			if (_animationName == value) return;
			_animationName = value;
			playing = !string.IsNullOrEmpty(value);
		}
	}

	internal override void OnCloned() { state = null; }

	void Awake()
	{
		if (state == null) Initialize();
	}

	public void Initialize()
	{
		state = new Spine.AnimationState();
		Reset();
	}

	public void Reset()
	{
		playing = !string.IsNullOrEmpty(_animationName);
	}

	void Update()
	{
		if (!playing) return;
		playing = false;
		state.OnComplete(0, 1);
	}
}
