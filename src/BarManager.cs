using UnityEngine;

public class BarManager : MonoBehaviour
{
    // The local player's last thrown bottle.
    public static GameObject myBeerBottle;
}
