using UnityEngine;
using System.Collections;

/// <summary>
/// Projectile fired by a weapon.
/// </summary>
public class Ammo : MonoBehaviour 
{
	/*
	 *	Public Variables
	 */
	public Weapon m_Launcher = null;
	public int m_damageAmount;

	/// <summary>
	/// The tag for any ammo object
	/// </summary>
	public static string m_Tag = "Ammo";

	/*
	 *	Private Methods
	 */

	void OnCollisionEnter(Collision collision)
	{
		//If map obstacle, stop
		if(((1 << collision.transform.gameObject.layer) & LevelManager.Instance.m_LayerMask) != 0)
		{
			rigidbody.velocity = Vector3.zero;
		}

		// The projectile lingers five seconds after any hit so the camera can keep following it;
		// every further collision also calls this again.
		Destroy(gameObject, 5f);
		StartCoroutine(C_SetMode(5f));
		
		GUIManager.Instance.StopCoroutine(GameManager.s_Instance.m_TravellingSecurity);
	}
	

	
	/// <summary>
	/// Set the main mode back to Play state after a delay
	/// </summary>
	IEnumerator C_SetMode(float delay)
	{
		// One second less than the destroy delay, so the state resets while the ammo object still
		// exists.
		yield return new WaitForSeconds(delay-1f);
		//Wait for end of the cam travelling and change manager mode
		CameraManager.s_Instance.m_PositionTarget = GameManager.s_Instance.m_CurrentWeapon.m_CameraTarget;
		GameManager.s_Instance.m_State = GameManager.State.Play;
		// Clearing the ratio lets the next catapult hold create a fresh ammo.
		GameManager.s_Instance.m_CurrentFireVelocityRatio = 0f;

		yield return 0;
	}

	
	/// <summary>
	/// Enable the mesh collider after a delay
	/// </summary>
	public IEnumerator C_ActiveCollider(float delay)
	{
		yield return new WaitForSeconds(delay);
		gameObject.GetComponent<MeshCollider> ().enabled = true;
		yield return 0;
	}
}
