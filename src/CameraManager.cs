/*
 * Camera driver that chooses where to move and what to look at from the game state each frame.
 * Build and Edit ease toward the current player's build viewpoint. Play eases toward
 * m_PositionTarget while looking at the current weapon's chassis. Travelling follows the current
 * ammo while drifting slowly toward m_PositionTarget, which GUIManager and Ammo set.
 */
using UnityEngine;


public class CameraManager : MonoBehaviour 
{
	/*
	 *	Public Variables
	 */
	public Transform m_BuildTransformP1 = null;
	public Transform m_BuildTransformP2 = null;
	public Transform m_BuildTransformOrientation = null;
	public static CameraManager s_Instance;
	[HideInInspector] public Transform m_PositionTarget = null;
	[HideInInspector] public Transform m_OrientationTarget = null;
	

	/*
	 *	Singleton
	 */

	void Awake()
	{
	    // Only the first instance found is kept, and later Awake calls leave it unchanged.
	    if (s_Instance == null)
	    {
	        s_Instance = FindObjectOfType(typeof(CameraManager)) as CameraManager;
	    }
	}
	
	void Update () 
	{
		switch(GameManager.s_Instance.m_State)
		{
			case GameManager.State.Build:
			case GameManager.State.Edit:
				// A constant Lerp factor closes a fixed share of the remaining gap per frame, so
				// the approach speed depends on frame rate. The factors give ten percent per frame
				// here, five in Play and one in Travelling.
				transform.position = Vector3.Lerp(this.transform.position,
				                                  GameManager.s_Instance.m_CurrentPlayer == GameManager.s_Instance.m_Player1 ? m_BuildTransformP1.transform.position : m_BuildTransformP2.transform.position,
				                                  1f/10);
				transform.LookAt(m_BuildTransformOrientation.position);
				
				break;
			case GameManager.State.Play:
	            transform.position = Vector3.Lerp(transform.position, m_PositionTarget.transform.position,
				                                  1f/20);
				// In Play, m_OrientationTarget is not read; the camera aims at the centre of the
				// weapon chassis renderer's bounds.
				transform.LookAt(GameManager.s_Instance.m_CurrentWeapon.m_Chassis.renderer.bounds.center);
				break;
            case GameManager.State.Travelling:
	            transform.LookAt(GameManager.s_Instance.m_CurrentAmmo.transform.position);
	            transform.position = Vector3.Lerp(transform.position, m_PositionTarget.transform.position,
                                                  1f/100);
                break;
				
				
				
		}


	}
}
