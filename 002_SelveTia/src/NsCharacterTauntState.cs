/*
 * Plays a character's taunt on the Angry clip. The optional NsTauntStateInfo sets whether it
 * loops. Each aniEnd tag either replays the clip or moves the character to IDLE.
 */
using UnityEngine;

/// <summary>
/// 캐릭터 도발 상태입니다.
/// </summary>
public class NsCharacterTauntState : NsObjectBaseState<NsCharacterObject>
{
    public NsCharacterTauntState(NsCharacterObject owner, GameObjectState type)
        : base(owner, type)
    {
    }

	/// <summary>
	/// Reset on every Enter, so a taunt without data never loops even if the last one did.
	/// </summary>
	private bool _isLoop = false;

	/// <summary>
	/// 진입했을 때 호출됩니다.
	/// </summary>
	public override bool Enter(object data)
	{
		// data에 loop여부가 들어온다.
		_isLoop = false;
		if (null != data)
		{
			NsTauntStateInfo tauntInfo = (NsTauntStateInfo)data;
			_isLoop = tauntInfo.isLoop; 
		}


        _owner.aniManager.SetAnimation(AnimationIndex.Angry, false);
        return true;
    }

    /// <summary>
    /// 태그 이벤트 시 호출됩니다.
    /// </summary>
    public override void OnTagEvent(NsTagEventInfo tagEvent)
    {
        switch (tagEvent.tagParameter)
        {
            case AnimationTag.aniEnd:
                if (_isLoop == false)
                {
                    _owner.stateManager.ChangeState(GameObjectState.IDLE);
                }
				else
				{
					// Restarting the clip on each aniEnd is what keeps a looping taunt going until
					// another ChangeState.
					_owner.aniManager.SetAnimation(AnimationIndex.Angry, false);
				}
                break;
        }
    }
}
