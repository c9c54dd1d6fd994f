// Stands in for Spine's SkeletonDataAsset, the asset a SkeletonAnimation is built from.
using UnityEngine;

public class SkeletonDataAsset : ScriptableObject {}
