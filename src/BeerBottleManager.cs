/*
 * Empty component; it adds no behaviour or state of its own.
 */
using UnityEngine;

public class BeerBottleManager : MonoBehaviour
{
}
