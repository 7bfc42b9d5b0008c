/*
 * Starts a character's move state. Enter marks the character movable and chooses the locomotion
 * clip from the optional NsMoveStateInfo. Run and Run2 map to their own clips, and any other type
 * maps to Walk. A chosen clip that the character lacks falls back to Walk. Without data, Walk
 * plays forward.
 */
using UnityEngine;

/// <summary>
/// 캐릭터 이동상태입니다.
/// </summary>
public class NsCharacterMoveState : NsObjectBaseState<NsCharacterObject>
{
    public NsCharacterMoveState(NsCharacterObject owner, GameObjectState type)
        : base(owner, type)
    {
    }

    /// <summary>
    /// 진입했을 때 호출됩니다.
    /// </summary>
    public override bool Enter(object data)
    {
        _owner.isMovable = true;

        if (null != data)
        {
            NsMoveStateInfo moveState = (NsMoveStateInfo)data;
            AnimationIndex animation;

            switch (moveState.animation)
            {
                case NsMoveStateInfo.AnimationType.Run:
                    animation = AnimationIndex.Run;
                    break;

                case NsMoveStateInfo.AnimationType.Run2:
                    animation = AnimationIndex.Run2;
                    break;

                default:
                    animation = AnimationIndex.Walk;
                    break;
            }

            // For example, a character with no Run2 clip asked for Run2 walks instead.
            if (_owner.aniManager.IsExist(animation) == false)
            {
                animation = AnimationIndex.Walk;
            }

            // The info's backward flag is passed to the animation call, so the clip can play in
            // reverse.
            _owner.aniManager.SetAnimation(animation, moveState.isBackward);
        }
        else
        {
            _owner.aniManager.SetAnimation(AnimationIndex.Walk, false);
        }

        return true;
    }

    /// <summary>
    /// 상태를 빠져나갈 때 호출됩니다.
    /// </summary>
    public override void Exit()
    {

    }

    /// <summary>
    /// 업데이트 호출됩니다.
    /// </summary>
    public override void Update()
    {

    }
}
