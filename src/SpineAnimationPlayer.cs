/*
 * Drives the Spine skeleton on this object: looping runs on track 0, one-shot actions and attacks
 * on track 1, and a non-interrupting attack on track 2. The skeleton is looked up in OnEnable,
 * which the other calls rely on.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class SpineAnimationPlayer : MonoBehaviour
{
    private SkeletonAnimation _skeletonAnimation;

    AnimationType _previousAnimation;

    void OnEnable()
    {
        _skeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    public void FlipX(bool flip)
    {
        _skeletonAnimation.Skeleton.FlipX = flip;
    }

    public void SetSpeedScale(float scale)
    {
        _skeletonAnimation.timeScale = scale;
    }

    public float PlayAnimation(AnimationType type)
    {
        if (_skeletonAnimation == null)
        {
            return 0;
        }

        // Run types restart only when the type changes. The animation is named by the enum's
        // integer value, and the call returns the clip duration; repeats and other types return 0.
        if (type <= AnimationType.Run_4)
        {
            if (_previousAnimation != type)
            {
                string animationName = "run_" + ((int)type).ToString();
                bool loop = true;

                float animationDuration = _skeletonAnimation.AnimationState.SetAnimation(0, animationName, loop).animation.Duration;
                _previousAnimation = type;
                return animationDuration;

            }
        }
        else if (type == AnimationType.Action)
        {
            // The int overload of Random.Range excludes 4, so this picks action_1 to action_3.
            _skeletonAnimation.AnimationState.SetAnimation(1, "action_" + Random.Range(1, 4), false);
        }
        else
        {
            _skeletonAnimation.AnimationState.SetAnimation(1, "attack", false);
            _skeletonAnimation.AnimationState.AddAnimation(1, "idle", true, 0);
        }


        return 0;
    }

    public void PlayAnimationAtSecondTrack()
    {
        // Rapid calls never cut a playing attack short.
        if (_skeletonAnimation.AnimationState.GetCurrent(2) == null || _skeletonAnimation.AnimationState.GetCurrent(2).IsComplete)
        {
            _skeletonAnimation.AnimationState.SetAnimation(2, "attack", false);
            Debug.Log("BAM!");
        }
    }

    public void SetSkinNumber(int number)
    {
        // Skins are named by number, so level 2 selects skin "2".
        _skeletonAnimation.Skeleton.SetSkin(number.ToString());
        _skeletonAnimation.Skeleton.SetSlotsToSetupPose();
    }
}
