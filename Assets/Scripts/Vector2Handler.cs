/*
 * Handler signature receiving a Unity Vector2 value, copied as a struct.
 */
using UnityEngine;

public delegate void Vector2Handler(Vector2 value);
