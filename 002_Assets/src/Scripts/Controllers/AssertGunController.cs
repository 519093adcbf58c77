/*
 * Forwards Start and Update to GunBaseController and adds nothing of its own.
 */
using UnityEngine;

public class AssertGunController : GunBaseController 
{
    void Start()
    {
        base.Start();
    }

    void Update()
    {
        base.Update();
    }
}
