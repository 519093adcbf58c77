using UnityEngine;

/// <summary>
/// Adds no behaviour of its own; Start and Update are empty.
/// </summary>
public class ShotGunController : GunBaseController {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
