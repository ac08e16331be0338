/*
 * On click, plays a random action animation on track 0 (Random.Range excludes 5, so action_1 to
 * action_4) and adds a looping idle on track 1.
 */
using UnityEngine;
using Spine.Unity;

public class MainMenuCharacters : MonoBehaviour 
{
    private SkeletonGraphic _skeletonGraphic;

    private void Start() 
    {
        _skeletonGraphic = GetComponent<SkeletonGraphic>();
    }

    public void Clicked() 
    {
        _skeletonGraphic.AnimationState.SetAnimation(0,"action_" + Random.Range(1,5),false);
        _skeletonGraphic.AnimationState.AddAnimation(1,"idle_1", true,0);
    }
}
