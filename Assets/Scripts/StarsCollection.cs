/*
 * Holds a golden star sprite and a placeholder star sprite.
 */
using UnityEngine;

public class StarsCollection : MonoBehaviour
{
    public Sprite goldenStar;
    public Sprite starPlaceHolder;
}
