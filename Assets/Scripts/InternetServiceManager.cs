/*
 * Declares an empty class holding no state, with only a parameterless constructor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Security.Cryptography;

public class InternetServiceManager {
	public InternetServiceManager(){}
}
