// Stand-in for Highlighter (Highlighting System): the component that lets an object be highlighted; nothing is drawn.
using UnityEngine;

public class Highlighter : MonoBehaviour
{
}
