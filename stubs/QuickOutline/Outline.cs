// Stand-in for Quick Outline, which no registry serves: the outline component, which only draws.
using UnityEngine;

public class Outline : MonoBehaviour { }
