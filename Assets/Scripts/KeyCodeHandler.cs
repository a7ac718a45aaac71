/*
 * Handler signature receiving a Unity KeyCode value and returning nothing.
 */
using UnityEngine;

public delegate void KeyCodeHandler(KeyCode code);
