/*
 * A trebuchet's shot: it spends action points, spawns ammo held on the rope while the animation
 * plays, then releases and launches it after 1.5 seconds and hands the camera over to travelling.
 */
using UnityEngine;
using System.Collections.Generic;


public class Trebuchet : Weapon
{
	public Transform trebuchetCorde;
	public Transform ammoTransform;

	public override System.Collections.IEnumerator C_Shoot()
	{
		m_HaveFired = true;
		GameManager.s_Instance.m_CurrentPlayer.m_CurrentAP -= m_FireCost;

		m_newAmmo = (GameObject)(Instantiate(m_AmmoPrefab,ammoTransform.position,ammoTransform.rotation));


		Ammo ammoManager = m_newAmmo.GetComponent<Ammo>();
		ammoManager.m_Launcher = this;

		// Kinematic, so the ammo follows its rope parent instead of physics during the swing.
		m_newAmmo.transform.rigidbody.isKinematic = true;
		m_newAmmo.transform.parent = trebuchetCorde;
		animation.Play();
		yield return new WaitForSeconds(1.5f);

		m_newAmmo.transform.parent = null;
		m_newAmmo.transform.rigidbody.isKinematic = false;
		// The force is applied along the ammo's local -z axis, so the launch direction depends on
		// its rotation at release.
		m_newAmmo.rigidbody.AddRelativeForce(0,0,-13000);

		StartCoroutine(ammoManager.C_ActiveCollider(0.1f));

		SetCameraTravellingMode();

		yield return 0;
	}

}
