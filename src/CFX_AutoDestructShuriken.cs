/*
 * After being enabled, checks every half second whether the particle system or any of its children
 * is still alive. Once none are, it deactivates or destroys the object according to OnlyDeactivate
 * and stops checking.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour {
	public bool OnlyDeactivate;
    void OnEnable() {
        StartCoroutine("CheckIfAlive");
    }
 
    IEnumerator CheckIfAlive()
    {
        var delay = new WaitForSeconds(0.5f);
        while(true) {
            yield return delay;
            if(!GetComponent<ParticleSystem>().IsAlive(true)) {
                if (OnlyDeactivate) {
                    gameObject.SetActive(false);
                } else {
                    Destroy(this.gameObject);
                }

                break;
            }
        }
    }
}
