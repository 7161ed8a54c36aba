/*
 * While the local player stays in this trigger, moves it to the same spot relative to destination
 * and turns its camera yaw and model 90 degrees about the up axis.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
    public Transform destination;

    void OnTriggerStay(Collider c)
    {
        if (c.gameObject == TTStayinAlive.LocalPlayerInstance)
        {
            c.transform.position = destination.transform.TransformPoint(transform.InverseTransformPoint(c.transform.position));
            TTPlayerLogic player = c.gameObject.GetComponent<TTPlayerLogic>();
            player.cameraYaw.rotation *= Quaternion.AngleAxis(90, Vector3.up);
            player.modelTransform.rotation *= Quaternion.AngleAxis(90, Vector3.up);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
