using UnityEngine;

public class CFX_AutodestructWhenNoChildren : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Destroys the parent once every child effect has removed itself.
		if (transform.childCount == 0) {
			Destroy(this.gameObject);
		}
	}
}
