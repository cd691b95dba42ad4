/*
 * Declares an empty component type with no fields or behavior of its own.
 */
using UnityEngine;

public class AlphaFill : MonoBehaviour
{
}
