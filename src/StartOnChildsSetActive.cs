/*
 * At Start, sets each direct child active or inactive according to enable.
 */
using UnityEngine;

public class StartOnChildsSetActive : MonoBehaviour {

	public bool enable = true;

	void Start () {
		foreach (Transform t in this.transform)
		{
			t.gameObject.SetActive(enable);
		}
	}
}
