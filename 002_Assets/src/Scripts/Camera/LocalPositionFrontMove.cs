/*
 * Slides the object along its world forward axis by frontMoveValue over frontMoveSpendTime
 * seconds, eased by EasingCurveCalc.easeInCubic, then stops moving it.
 */
using UnityEngine;

public class LocalPositionFrontMove : MonoBehaviour {
    public float frontMoveSpendTime = 0.5f;
    public float frontMoveValue = 0;
    float currentPlayTime = 0;
    Vector3 targetPosition;
    Vector3 startPosition;
    
    void Awake()
    {
	
	}

    void Start()
    {
        // Start and end are world positions captured once, so later rotation doesn't bend the
        // path.
        startPosition = gameObject.transform.position;
        targetPosition = startPosition + gameObject.transform.forward.normalized * frontMoveValue;
    }

	void Update () 
    {
        if (currentPlayTime > frontMoveSpendTime)
            return;
        transform.position = Vector3.Lerp(startPosition, targetPosition, EasingCurveCalc.easeInCubic(0, 1, currentPlayTime / frontMoveSpendTime));
        currentPlayTime += Time.deltaTime;
	}
}
