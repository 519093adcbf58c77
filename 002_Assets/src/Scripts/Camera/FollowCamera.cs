/*
 * Moves the camera each physics step in one of several modes chosen by public flags: a swing-in
 * toward the target, a zoom onto zoomTarget, rotation-only tracking, a damped follow, or a fixed
 * offset. Static move wins over zoom, and zoom wins over the follow modes. Callers switch modes by
 * setting these flags, and ResetCamera clears them and their timers. ShakeCamera starts a
 * countdown that adds a random look jitter after whichever mode ran.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
    public Transform target;
    public float positionDamping = 3f;
    public float rotationDamping = 100f;
    public Vector3 startBulletPostion;
    public Vector3 lastBulletStartPositon;
    public Vector3 viewDist;
    public Vector3 staticMoveTrans = new Vector3(-1, 1, 1.5f);
    public Vector3 followBackDistTrans= new Vector3(0, 0, -2f);
    public bool isZoomView = false;
    public bool isSlowFollow = false;
    public bool isStaticMove = false;
    public float zoomScale = 2;
    public Transform zoomTarget;      

    public float zoomTime = 1;
    float currentZoomTime;
    float currentStaticMoveTime;
    float currentShakeTime;

    public void ResetCamera()
    {
        // The shake countdown keeps running; only the static-move and zoom animations restart from
        // zero.
        currentStaticMoveTime = currentZoomTime = 0;
        isSlowFollow = isZoomView = isStaticMove = false;        
    }

    void FixedUpdate()
    {            
        if (null == target)
            return;
        if(isStaticMove)
        {
            // The offset shrinks from staticMoveTrans to zero over 1.5 seconds, and Lerp clamps
            // after that; at 0.75 s the default offset is (-0.5, 0.5, 0.75).
            float ratio = currentStaticMoveTime / 1.5f;
            Vector3 trans = Vector3.Lerp(staticMoveTrans, Vector3.zero, ratio);
            transform.position = Vector3.Lerp(transform.position, target.transform.position + trans, Time.deltaTime * 2);
            transform.LookAt(target.transform);
            currentStaticMoveTime += Time.deltaTime;
        }
       else if (isZoomView)
        {
            // Returning here also skips the shake step below.
            if(null == zoomTarget)
                return;           
            {
                float ratio = EasingCurveCalc.easeInQuad(0, 1, currentZoomTime / zoomTime);
                transform.position = Vector3.Lerp(transform.position, zoomTarget.TransformPoint(-0.3f, 0, zoomScale * -1f), ratio);
                currentZoomTime += Time.deltaTime;

                Quaternion wantedRotation = Quaternion.LookRotation(zoomTarget.position - transform.position, target.up);
                // Slerp starts from zoomTarget's rotation, not the camera's; with the default
                // damping of 100 and a 0.02 s step, t is 2 and clamps to 1, so the camera snaps to
                // face zoomTarget.
                transform.rotation = Quaternion.Slerp(zoomTarget.rotation, wantedRotation, Time.deltaTime * rotationDamping);                
            }
        }
        else if (!isStaticMove && !isSlowFollow)
        {
            Quaternion wantedRotation = Quaternion.LookRotation(target.position - transform.position, target.up);
            transform.rotation = Quaternion.Slerp(transform.rotation, wantedRotation, Time.deltaTime * rotationDamping);            
        }        
        else if(isSlowFollow && null == zoomTarget)
        {
            // Reached only when slow follow is on and there is no zoomTarget; if zoomTarget is
            // set, the else branch pins the camera at viewDist instead.
            Quaternion wantedRotation = Quaternion.LookRotation(target.position - transform.position, target.up);
            transform.rotation = Quaternion.Slerp(transform.rotation, wantedRotation, Time.deltaTime * rotationDamping);
            transform.position = Vector3.Lerp(transform.position, target.transform.position - followBackDistTrans, Time.deltaTime * positionDamping);
        }
        else
        {
            transform.position = target.position + viewDist;
            transform.LookAt(target, target.up);            
        }

        if (currentShakeTime > 0)
        {
            currentShakeTime -= Time.deltaTime;
            Vector3 trans = new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f));
            transform.LookAt(target.transform.position + trans);
        }
    }    

    public void ShakeCamera(float shakeTime)
    {
        currentShakeTime = shakeTime;
    }
}
