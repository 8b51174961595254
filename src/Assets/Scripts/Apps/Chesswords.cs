/*
 * Declares an App subclass that adds no members and inherits App's behaviour.
 */
using UnityEngine;

public class Chesswords : App
{

}
