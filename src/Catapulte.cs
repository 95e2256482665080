/*
 * Catapult weapon that charges while the fire button is held. CreateAmmo spawns a kinematic
 * projectile on the arm, and each IncreasePressure call tilts the arm back half a degree and adds
 * to the charge. C_Shoot swings the arm back to its rest angle and releases the ammo with a force
 * scaled by that charge. CreateAmmo has to run before C_Shoot, which uses m_newAmmo.
 */
using UnityEngine;
using System.Collections;

public class Catapulte : Weapon
{
    /*
	 *	Public Variables
	 */
    public Transform catapulteArm;
    public Transform ammoTransform;
    bool m_NewShoot;
    public float m_DefaultAngle;

    float m_CurrentAngle = 0f;
    int m_MaxAngle = 60;

    /*
	 *	Public methods
	 */
    void Start()
    {
        // The rest angle is captured from the arm's starting local X rotation.
        m_DefaultAngle = catapulteArm.transform.localRotation.eulerAngles.x;
    }

    public override IEnumerator C_Shoot()
    {
        GameManager.s_Instance.m_CurrentFireVelocityRatio = 0f;
        m_HaveFired = true;
        /* Substract fire cost */
        GameManager.s_Instance.m_CurrentPlayer.m_CurrentAP -= m_FireCost;

        Vector3 currentEuler = catapulteArm.transform.localRotation.eulerAngles;

        // Each frame the arm covers half the remaining gap to the rest angle until it is within 1
        // degree, then snaps exactly onto it.
        while (Mathf.Abs(catapulteArm.localRotation.eulerAngles.x - m_DefaultAngle) > 1f)
        {
            currentEuler.x = Mathf.Lerp(currentEuler.x, m_DefaultAngle, 0.5f);
            catapulteArm.localRotation = Quaternion.Euler(currentEuler);

            yield return 0;
        }

        currentEuler.x = m_DefaultAngle;
        catapulteArm.localRotation = Quaternion.Euler(currentEuler);

        m_newAmmo.transform.parent = null;
        m_newAmmo.transform.rigidbody.isKinematic = false;
        // Force is 220 per degree of charge, clamped to 2200..13200 (220*60). A 5-degree charge
        // gives 1100, raised to 2200, and 30 degrees gives 6600.
        m_newAmmo.rigidbody.AddRelativeForce(0, -Mathf.Clamp(220 * m_CurrentAngle, 2200, 220 * m_MaxAngle), 0);

        StartCoroutine(m_newAmmo.GetComponent<Ammo>().C_ActiveCollider(0.1f));

        SetCameraTravellingMode();

        // The charge resets so the next CreateAmmo and hold sequence starts from zero.
        m_CurrentAngle = 0f;
        yield return 0;
    }


    public void CreateAmmo()
    {
        Debug.Log("Create Ammo");
        m_newAmmo = Instantiate(m_AmmoPrefab, ammoTransform.position, ammoTransform.rotation) as GameObject;
        Ammo ammoManager = m_newAmmo.GetComponent<Ammo>();
        ammoManager.m_Launcher = this;
        m_newAmmo.transform.rigidbody.isKinematic = true;
        m_newAmmo.transform.parent = catapulteArm;
        m_NewShoot = true;
    }

    public void IncreasePressure()
    {
        // The charge and the arm tilt grow together, so m_CurrentAngle tracks how far the arm has
        // been pulled back.
        m_CurrentAngle += 0.5f;
        catapulteArm.Rotate(-0.5f, 0f, 0f);
    }
}
