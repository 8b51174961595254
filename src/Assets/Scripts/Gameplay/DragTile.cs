/*
 * Declares an empty MonoBehaviour component that defines no members.
 */
using UnityEngine;

public class DragTile : MonoBehaviour
{

}
