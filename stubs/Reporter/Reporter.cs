// Stand-in for the "Logs Viewer" asset's Reporter: draws nothing (the log goes to standard output here).
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public void OnGUIDraw()
    {
    }
}
