/*
 * Times a run through checkpointsInOrder, accepting only the next expected index, and keeps the
 * best time for each trialName in PlayerPrefs.
 */
using UnityEngine;
using SofaWorldCore;

public class TimeTrialTrack : MonoBehaviour
{
    [SerializeField] TimeTrialCheckpoint[] checkpointsInOrder = new TimeTrialCheckpoint[] { };
    [SerializeField] string trialName = "Time trial";

    /// <summary>
    /// Index of the last checkpoint hit in this run, or -1 when no run is active.
    /// </summary>
    int currentRunCursor = -1;
    float currentRunTime = 0;

    void Awake()
    {
        for (int i = 0; i < checkpointsInOrder.Length; i++)
        {
            checkpointsInOrder[i].SetOwner(this, i);
        }
    }

    void OnCompleteTrack(float seconds)
    {
        // A stored 0, the default when no key exists, means there is no best time yet.
        float pb = PlayerPrefs.GetFloat(trialName, 0);
        if (pb == 0 || seconds < pb)
        {
            Announcement.announcement = "New personal best! Completed '" + trialName + "' in " + seconds + " seconds!";

            PlayerPrefs.SetFloat(trialName, seconds);
        }
        else
        {
            Announcement.announcement = "Completed '" + trialName + "' in " + seconds + " seconds! Personal best: " + pb;
        }
    }

    void Update()
    {
        // Runs all the time; hitting index 0 resets it to start a run.
        currentRunTime += Time.deltaTime;
    }



    public void OnPlayerHitCheckpoint(int index)
    {
        // Out-of-order hits are ignored. With three checkpoints, hitting 0 sets the cursor and
        // time to 0, hitting 1 announces a checkpoint, and hitting 2 resets the cursor to -1 and
        // completes the run. With a single checkpoint, the run starts and completes at once with
        // time 0.
        if (index == currentRunCursor + 1)
        {
            // sequentially
            currentRunCursor++;
            if (index == 0)
            {
                Announcement.announcement = "Time trial started!";
                currentRunTime = 0;
            }
            if (index == checkpointsInOrder.Length - 1)
            {
                currentRunCursor = -1;
                OnCompleteTrack(currentRunTime);
            }
            else
            {
                Announcement.announcement = "Checkpoint " + currentRunCursor + "! " + currentRunTime;
            }
        }
    }
}
