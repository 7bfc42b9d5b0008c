using System;
using UnityEngine;


public struct NsMath
{
	public const float FullAngle	= 360.0f;
	public const float HalfAngle	= 180.0f;
	
	/**
	 * @brief 각도를 360도 안으로 변경합니다.
	 */
	public static float NormalizeAngle(float angle)
	{
		if (angle >= 0.0f && NsMath.FullAngle > angle)
		{
			return angle;
		}

		float normalized = angle % NsMath.FullAngle;
		if (normalized < 0.0f)
		{
			normalized += NsMath.FullAngle;
		}
		return normalized;
	}

	/*
	 * @brief Rad을 Degree로 변환
	 */ 
	public static float ToDegree(float radian)
	{
		return radian * Mathf.Rad2Deg;
	}

	/*
	 * @brief Degree를 Rad으로 변환
	 */ 
	public static float ToRadian(float degree)
	{
		return degree * Mathf.Deg2Rad;
	}

	public static Quaternion AngleToQuat(float angle)
	{
		return Quaternion.AngleAxis(angle, Vector3.up);
	}

	public static Vector3 QuatToDir(Quaternion quat)
	{
		return quat * Vector3.forward;
	}

	/// <summary>
	/// Y축 기준으로 회전된 양을 구한다.
	/// + - 에 대한 방향은 유의해야함. body.forward - target.forward를 한 결과가 아닌
	/// body.forward - (target.position - body.position)의 결과
	/// </summary>
	public static float CalcRot(Vector3 lhs, Vector3 rhs)
	{
		float radian = Mathf.Acos(Mathf.Clamp(Vector3.Dot(lhs, rhs), -1.0f, 1.0f));
		if (Vector3.Cross(lhs, rhs).y < 0.0f)
		{
			radian = -radian;
		}
		return radian;
	}

	//! Instantaneous Velocity에 따른 속도를 구합니다.
	public static float CalcHemisphereMoveValue(float velocity, float regist, float accumTime)
	{
		return (velocity * accumTime) + ((regist * 0.5f) * accumTime * accumTime);
	}

	//***************************************************************
	// 두 숫자(벡터)가 일치하는지 검사한다.
	// 단, 실수연산에서 오는 오차범위를 단위 미만으로 아주 근접하게 두 숫자를 검사한다.
	//***************************************************************
	public static bool Approximately(Vector3 lhs, Vector3 rhs, float tolerance = 0.0001f)
	{
		return Approximately(lhs.x, rhs.x, tolerance) && Approximately(lhs.y, rhs.y, tolerance) && Approximately(lhs.z, rhs.z, tolerance);
	}

	public static bool Approximately(float lhs, float rhs, float tolerance = 0.0001f)
	{
		return Mathf.Abs(lhs - rhs) < tolerance;
	}

	public static Vector3 RandomDirectionXZ()
	{
		// 랜덤으로 방향을 잡는다.
		float r1 = (UnityEngine.Random.Range(0.0f, 1.0f) * 2.0f) - 1.0f;
		float r2 = (UnityEngine.Random.Range(0.0f, 1.0f) * 2.0f) - 1.0f;
		Vector3 dir = new Vector3(UnityEngine.Random.value * r1, 0.0f, UnityEngine.Random.value * r2);
		dir = dir.normalized;
		return dir;
	}

	public static Vector3 DirectionIngnoreY(Vector3 from, Vector3 to)
	{
		to.y = 0.0f;
		from.y = 0.0f;
		return to - from;
	}

	public static float CalcTimeByKinematicFomula(float distance, float velocity)
	{
		float t = distance / velocity;
		t = t < 0.0f ? 0.0f : t;
		return t;
	}
}

// 시간에 대한 계산 유틸
public struct NsTimeUtil
{
	public static int ToFrame(float time)
	{
		float fixedDeltaTime = FixedDeltaTime();
		if (0 >= fixedDeltaTime)
		{
			NsLog.Error("[ToFrame] fixedDeltaTime is 0, timeScale[{0}]", Time.timeScale);
			return 0;
		}

		return Mathf.RoundToInt(time / fixedDeltaTime);
	}

	public static float ToTime(int frame)
	{
		return Time.fixedDeltaTime * frame;
	}

	public static void TimeScale(float scale)
	{
		Time.timeScale = scale;
	}

	public static float FixedDeltaTime()
	{
		return Time.fixedDeltaTime * Time.timeScale;
	}
}
