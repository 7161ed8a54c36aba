/*
 * Holds two tuning values, which GameScene sets on the beer prefab by reflection.
 */
using UnityEngine;

public class DrinkInfo : MonoBehaviour
{
    public int numSwigs;
    public float drunkenPerSwig;
}
