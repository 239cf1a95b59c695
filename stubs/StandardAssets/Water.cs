// Stand-in for the Standard Assets' Water effect: an empty component. src only asks whether a level
// holds one (FindObjectOfType<Water>()).
using UnityEngine;

public class Water : MonoBehaviour
{
}
