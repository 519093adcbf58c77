/*
 * Target board whose appear and disappear just fire the Spawn and Destroy animator triggers,
 * finishing after one frame without waiting for the animation.
 */
using UnityEngine;
using System.Collections;

public class HumanTargetBoard : TargetBoardBase {

    // Use this for initialization
    void Start () {
        base.Start();
    }
	



    public override IEnumerator AppearTargetBoard()
    {
        gameObject.GetComponent<Animator>().SetTrigger("Spawn");
        yield return null;
    }

    public override IEnumerator DisappearTargetBoard()
    {
        gameObject.GetComponent<Animator>().SetTrigger("Destroy");
        yield return null;
    }
}
