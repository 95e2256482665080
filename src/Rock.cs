/*
 * Watches one castle rock and lowers its castle's remaining-rock count once, when the rock drifts
 * farther than m_Offset from where InitRoc recorded it.
 */
using UnityEngine;

public class Rock : MonoBehaviour {

	public static float m_Offset = 1.0f;

	bool m_Destroyed;

	Vector3 m_DefaultPosition;

	public Castle m_CastleOwner;

	public void InitRoc()
	{
		m_DefaultPosition = transform.position;
	}

	public void CheckRoc()
	{
		// InitRoc must run first. The m_Destroyed flag makes sure the count drops only once.
		if (Vector3.Distance(transform.position, m_DefaultPosition) > m_Offset && !m_Destroyed)
		{
			m_Destroyed = true;
			m_CastleOwner.m_LeftCastleRocks --;
			Debug.Log("RocDestroyed");
		}
	}
}
