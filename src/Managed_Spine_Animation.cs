/*
 * Wraps a Spine SkeletonAnimation whose animation completion destroys the object. Setting swaps in
 * new skeleton data, skin and animation, then attaches the handler to the rebuilt state. Reset
 * reattaches the handler before resetting. Play switches animation by name.
 */
using UnityEngine;
using Spine;

public class Managed_Spine_Animation : ManagedAnimation {
	public SkeletonAnimation ani;
	bool reset = false;
	void Awake()
	{
		// The handler is attached here only when ani was not assigned beforehand.
		if(ani == null)
		{
			ani = GetComponent<SkeletonAnimation>();
			ani.state.Complete += CompleteDelegate;
		}
	}
	public void Reset()
	{
		reset = true;
		if(ani.state != null)
		{
			// Removing the handler first avoids adding a second copy when one is already attached.
			ani.state.Complete -= CompleteDelegate;
		}
		if(ani.state != null)
		{
			ani.state.Complete += CompleteDelegate;
		}
		ani.Reset();
	}
	public void Setting(SkeletonDataAsset spine, string aniName, string skinName)
	{
		if(ani == null)
		{
			ani = GetComponent<SkeletonAnimation>();
		}
		if(spine != null)
		{
			if(ani.state != null)
			{
				// The handler is removed from the old state before Initialize builds a new one.
				ani.state.Complete -= CompleteDelegate;
			}
			ani.skeletonDataAsset = spine;
			ani.initialSkinName = skinName;
			ani._animationName = aniName;
			ani.Initialize();
			if(ani.state != null)
			{
				ani.state.Complete += CompleteDelegate;
			}
		}
	}
	
	public void CompleteDelegate(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		Destroy(gameObject);
	}
	public override void Play (string name)
	{
		ani.animationName = name;
	}
}
