// Stand-in for UnityStandardAssets.ImageEffects (Unity Standard Assets): MotionBlur, a camera effect; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class MotionBlur : MonoBehaviour
    {
    }
}
