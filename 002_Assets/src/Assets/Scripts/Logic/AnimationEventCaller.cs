/*
 * Bridges Animator events to game logic. One event passes the end of an animation on to the
 * in-game manager. The other spawns an effect prefab under this object from a comma-separated
 * parameter string.
 */
using System.Globalization;
using UnityEngine;

public class AnimationEventCaller : MonoBehaviour {

    public void OnEndAnimation() {
        Common.InGameManager.OnForceEndProcess();
    }

    public void OnRunParticle(string param)
    {//param 형식: EffectName, 로컬위치x, 로컬위치y, 로컬 위치 z, 로컬회전각x, 로컬회전각y, 로컬 회전각z
        //ex) Effect_003_Sight_TwoStar,0,5,10,0,1,2
        char[] charSpliter = { ',' };
        string[] paramArray = param.Split(charSpliter);//, 로 구분..
                
        // Invariant culture makes "0.5" parse the same on every device locale. The string needs at
        // least seven fields, or indexing throws.
        Vector3 createLocalPos = new Vector3(float.Parse(paramArray[1], CultureInfo.InvariantCulture), float.Parse(paramArray[2], CultureInfo.InvariantCulture), float.Parse(paramArray[3], CultureInfo.InvariantCulture));
        Quaternion createLocalRot = Quaternion.Euler(float.Parse(paramArray[4], CultureInfo.InvariantCulture), float.Parse(paramArray[5], CultureInfo.InvariantCulture), float.Parse(paramArray[6], CultureInfo.InvariantCulture));

        // Parenting to this transform makes the local position and rotation set next relative to
        // the animated object. So "0,5,10" places the effect 5 along local y and 10 along local z.
        GameObject go = Instantiate(Common.ResourceLoad("Prefabs/Effect/" + paramArray[0], FileType.prefab), transform) as GameObject;
        go.transform.localPosition = createLocalPos;
        go.transform.localRotation = createLocalRot;
    }
}
