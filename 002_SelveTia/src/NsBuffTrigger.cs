/*
 * Chooses which objects receive each buff in a buff group and applies it, but only when not
 * online. Buffs aimed at Me go to the local character. EnemyAll and MyTeamAll buffs scan the
 * client character list for the matching object type and then filter by team. All other buffs
 * check the single target's object type and team. Team is judged relative to the subject, which
 * defaults to the target.
 */
using UnityEngine;

public class NsBuffTrigger {
	public static void ApplyBuff(NsBaseObject target, int groupIndex, int buffIndex) {
		target.ApplyBuff(groupIndex, buffIndex);
	}

	public static void ApplyBuff(int groupIndex, NsBaseObject target, NsBaseObject subject = null) 
    {
        // When online this method applies nothing.
        if(NsSingletonBehaviour<NsMainScript>.instance._isOnline)
        {
            return;
        }

		NsBuffGroupScript bgs = NsSingletonManaged<NsScriptManager>.instance.GetBuffGroupScript(groupIndex);
		if (null == bgs) {
			return;
		}

		for (int i = 0; i < bgs.buffList.Count; ++i) {
			NsBuffScript buffScript = bgs.buffList[i];

			if (buffScript.targetTeam == BuffTargetTeam.Me) {
				// The buff index passed on is the position i in the group's list.
				ApplyBuff(NsSingletonManaged<NsMyInfo>.instance.characterObject, groupIndex, i);
				continue;
			}

			NsBaseObject[] candidates;

			// 타겟이 멀티타겟인지 체크.
			if (CheckIsMultiTarget(buffScript.targetObject, buffScript.targetTeam, out candidates)) {
				for (int j = 0; j < candidates.Length; ++j) {
					// subject is assigned once and then kept, so every later buff in the group
					// compares teams against the same subject.
					if (null == subject) {
						subject = target; // 주체 없으면 타겟이 주체
					}

					// With EnemyAll, a subject on team A buffs every candidate that is not on team
					// A.
					if (CheckTeam(subject.teamType, candidates[j].teamType, buffScript.targetTeam)) {
						candidates[j].ApplyBuff(groupIndex, i);
					}
				}
			}
			else {
				// 타겟 오브젝트가 버프 오브젝트 타입과 일치하는가?  ex) NPC인가?
				if (false == CheckObjectType(target, buffScript.targetObject)) {
					continue;
				}

				if (null == subject) {
					subject = target; // 주체 없으면 타겟이 주체
				}

				// 팀 체크.
				if (false == CheckTeam(subject.teamType, target.teamType, buffScript.targetTeam)) {
					continue;
				}

				// 펀치! 버프 발동!!!
				target.ApplyBuff(groupIndex, i);
			}
		}
	}

	public static bool CheckObjectType(NsBaseObject target, BuffTargetObject buffTarget) {
		bool result = false;
		// Any BuffTargetObject other than PC or NPC matches nothing.
		switch (buffTarget) {
		case BuffTargetObject.PC:
			if (GameObjectType.Character == target.gameObjectType) {
				result = true;
			}
			break;
		case BuffTargetObject.NPC:
			if (GameObjectType.NPC == target.gameObjectType) {
				result = true;
			}
			break;
		}

		return result;
	}

	/// <summary>
	/// PC and NPC targets take as candidates the characters of that object type from the character list.
	/// </summary>
	public static bool CheckIsMultiTarget(BuffTargetObject buffTarget, BuffTargetTeam buffTargetTeam, out NsBaseObject[] candidates) {
		// Enemy, MyTeam, and object types other than PC or NPC return false with null candidates,
		// which sends the caller down the single-target path.
		if (buffTargetTeam == BuffTargetTeam.EnemyAll
		    || buffTargetTeam == BuffTargetTeam.MyTeamAll) {
			switch (buffTarget) {
			case BuffTargetObject.PC:
				{
					candidates = NsSingletonManaged<NsClientObjectManager>.instance.characterList.FindAll(c => CheckObjectType(c, buffTarget)).ToArray();
					return true;
				}

			case BuffTargetObject.NPC:
				{
					candidates = NsSingletonManaged<NsClientObjectManager>.instance.characterList.FindAll(c => CheckObjectType(c, buffTarget)).ToArray();
					return true;
				}
			}
		}

		candidates = null;
		return false;
	}

	public static bool CheckTeam(TeamType subjectTeam, TeamType targetTeam, BuffTargetTeam buffTarget) {
		bool result = false;

		// Any other BuffTargetTeam, including Me, fails the check.
		switch (buffTarget) {
		case BuffTargetTeam.Enemy:
		case BuffTargetTeam.EnemyAll:
			if (subjectTeam != targetTeam) {
				result = true;
			}
			break;
		case BuffTargetTeam.MyTeam:
		case BuffTargetTeam.MyTeamAll:
			if (subjectTeam == targetTeam) {
				result = true;
			}
			break;
		}

		return result;
	}
}
