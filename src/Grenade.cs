/*
 * Empty component added to the frag and smoke prefabs; the tests expect those items to be listed
 * as grenade types.
 */
using UnityEngine;

public class Grenade : MonoBehaviour
{
}
