/*
 * Callback signature for handlers that receive a single Unity AudioClip.
 */
using UnityEngine;

public delegate void AudioClipDelegate(AudioClip audioClip);
