/*
 * Declares an App subclass that adds no members of its own.
 */
using UnityEngine;

public class Scoresheet : App
{

}
