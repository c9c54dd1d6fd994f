// Stands in for the Spine runtime's AnimationState: only its Complete event.
namespace Spine
{
	public class AnimationState
	{
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
		public event CompleteDelegate Complete;

		internal void OnComplete(int trackIndex, int loopCount)
		{
			if (Complete != null) Complete(this, trackIndex, loopCount);
		}
	}
}
