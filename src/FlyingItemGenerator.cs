/*
 * Declares no members, and adding it to a GameObject also requires a KpTimer.
 */
using UnityEngine;

[RequireComponent(typeof(KpTimer))]
public class FlyingItemGenerator : MonoBehaviour
{
}
