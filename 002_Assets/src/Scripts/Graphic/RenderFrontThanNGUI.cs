/*
 * At start, sets the render queue of this object's material and its direct children's materials to
 * rQueue, so they draw after lower queues.
 */
using UnityEngine;

public class RenderFrontThanNGUI : MonoBehaviour
{
    [SerializeField]
    private int rQueue = 4000;

    // Use this for initialization
    void Start()
    {
        if (null == GetComponent<Renderer>() || null == GetComponent<Renderer>().material)
            return;

        GetComponent<Renderer>().material.renderQueue = rQueue;

        Transform tr = transform;
        // Only direct children are changed; grandchildren keep their queue.
        for (int i = 0; i < tr.childCount; ++i)
        {
            Renderer childRenderer = tr.GetChild(i).gameObject.GetComponent<Renderer>();
            if (null != childRenderer)
                childRenderer.material.renderQueue = rQueue;
        }
    }
}
