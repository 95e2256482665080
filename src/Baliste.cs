/*
 * Ballista weapon that fires a fixed-strength shot. C_Shoot charges the current player's action
 * points and spawns a kinematic projectile parented to the arm. It plays the firing animation,
 * releases the projectile after 1.5 seconds and hands the camera over to travelling mode.
 */
using UnityEngine;
using System.Collections;

public class Baliste : Weapon
{
    /*
	 *	Public Variables
	 */
    public Transform balisteArm;
    public Transform ammoTransform;
    public float verticalSpeed = 0.1f;

    /*
	 *	Public methods
	 */
    public void UpdateVerticalOrientation()
    {

        // Reads mouse Y every frame; the arm only moves while a touch is held past its first frame.
        float newAngle = verticalSpeed * Input.GetAxis("Mouse Y");
        if (Input.touchCount > 0 && Input.touches[0].phase != TouchPhase.Began)
        {
            balisteArm.Rotate(newAngle, 0, 0);
        }
    }



    public override IEnumerator C_Shoot()
    {
        m_HaveFired = true;
        /* Substract fire cost */
        GameManager.s_Instance.m_CurrentPlayer.m_CurrentAP -= m_FireCost;

        // The projectile spawns at ammoTransform's pose, and m_Launcher records this weapon on it.
        m_newAmmo = Instantiate(m_AmmoPrefab, ammoTransform.position, ammoTransform.rotation) as GameObject;
        Ammo ammoManager = m_newAmmo.GetComponent<Ammo>();
        ammoManager.m_Launcher = this;
        // Keeping the ammo kinematic and parented lets it ride the arm during the animation
        // instead of falling under physics.
        m_newAmmo.transform.rigidbody.isKinematic = true;
        m_newAmmo.transform.parent = balisteArm;
        animation.Play();
        yield return new WaitForSeconds(1.5f);
        // Release order is detach, re-enable physics, then push. AddRelativeForce works in the
        // ammo's own axes, so the shot goes along its local negative Y.
        m_newAmmo.transform.parent = null;
        m_newAmmo.transform.rigidbody.isKinematic = false;
        m_newAmmo.rigidbody.AddRelativeForce(0, -4500, 0);
        // The ammo's mesh collider is switched on 0.1 seconds after release through
        // Ammo.C_ActiveCollider.
        StartCoroutine(ammoManager.C_ActiveCollider(0.1f));
        
        SetCameraTravellingMode();
        yield return 0;
    }



}
