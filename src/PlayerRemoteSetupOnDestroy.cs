/*
 * Forwards this object's destruction to the referenced PlayerRemoteSetup's OnDestroy, when one is
 * assigned.
 */
using SofaWorldCore;
using UnityEngine;

public class PlayerRemoteSetupOnDestroy : MonoBehaviour
{
    [SerializeField] PlayerRemoteSetup pfff;

    void OnDestroy()
    {

        if (pfff != null)

            pfff.OnDestroy();
    }
}
