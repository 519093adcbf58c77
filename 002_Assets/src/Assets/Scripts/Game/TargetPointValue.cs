/*
 * Inspector data for a hit spot: damage type, score and effect name.
 */
using UnityEngine;

public class TargetPointValue : MonoBehaviour {
	public DamageType damageType;
	public int scorePoint;
	public string effect;
}
