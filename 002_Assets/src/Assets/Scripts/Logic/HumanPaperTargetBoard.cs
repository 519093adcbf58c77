/*
 * Paper target board that slides from startPosition to destPosition while its Spawn animation
 * plays.
 */
using UnityEngine;
using System.Collections;

public class HumanPaperTargetBoard : TargetBoardBase {

    public Vector3 startPosition = Vector3.zero;
    public Vector3 destPosition;
    public float moveSpeed;

	// Use this for initialization
	void Start () {
        base.Start();
    }

    /// <summary>
    /// Snaps to the start point before the base Awake runs, so the board never shows at its scene
    /// position.
    /// </summary>
    private void Awake()
    {
        transform.position = startPosition;
        base.Awake();
    }

    public override IEnumerator AppearTargetBoard()
    {
        gameObject.transform.position = startPosition;
        gameObject.GetComponent<Animator>().SetTrigger("Spawn");
        // Lerp covers a fixed fraction of the remaining gap each frame, easing out. With moveSpeed
        // 5 and deltaTime 0.02 it moves 10% per frame, then snaps once within 0.1.
        while (Vector3.Distance(destPosition, transform.position) > 0.1f)
        {
            transform.position = Vector3.Lerp(transform.position, destPosition, Time.deltaTime * moveSpeed);
            yield return null;
        }
        transform.position = destPosition;

        gameObject.GetComponent<Animator>().SetTrigger("SpawnComplete");
        // Callers that yield on this coroutine wait an extra half second after SpawnComplete.
        yield return new WaitForSeconds(0.5f);
    }

    public override IEnumerator DisappearTargetBoard()
    {
        gameObject.GetComponent<Animator>().SetTrigger("Destroy");
        yield return null;
    }

    public override void OnDamagedTarget()
    {

    }
}
