/*
 * Reports its index to the owning TimeTrialTrack when the local player's cart collider enters.
 * Until SetOwner runs, hits are ignored.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class TimeTrialCheckpoint : MonoBehaviour
{
    TimeTrialTrack track = null;
    int id = 0;

    public void SetOwner(TimeTrialTrack track, int index)
    {
        this.track = track;
        this.id = index;
    }

    void OnTriggerEnter(Collider collider)
    {
        // The collider null check also prevents a match while walking, when the cached car
        // collider is null.
        if (track != null && collider != null && collider == PlayerGTA.LocalPlayerCarCollider())
        {
            track.OnPlayerHitCheckpoint(id);
        }
    }

}
