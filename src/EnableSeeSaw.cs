using UnityEngine;

public class EnableSeeSaw : MonoBehaviour
{
	public static EnableSeeSaw ins;
	public Rigidbody seeSaw;

	void Awake()
	{
		ins = this;
	}

	public void EnableSeeSawFunction()
	{
		// The see-saw is held kinematic until the bike reaches it.
		seeSaw.isKinematic = false;
	}
}
