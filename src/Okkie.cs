/*
 * Shows its interactable object while a countdown set by Mark stays positive, ticking it down by
 * frame time, and hides it once the countdown runs out.
 */
using UnityEngine;

public class Okkie : MonoBehaviour
{
    [HideInInspector]
    public int ID;
    
    private float markTime = 0f;
    
    public GameObject interactable;
    
    public void Mark(float time)
    {
        this.markTime = time;
    }
    
    void Update()
    {
        if(markTime > 0f)
        {
            interactable.SetActive(true);
            markTime -= Time.deltaTime;
        } else
        {
            interactable.SetActive(false);
        }
    }
}
