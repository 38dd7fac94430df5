// Stand-in for the Cartoon FX asset script CFX_AutoDestructShuriken: when enabled it removes its object once the
// particles are done. Particles play nothing here, so they are done at the first check (after 0.5 s).
using UnityEngine;

public class CFX_AutoDestructShuriken : MonoBehaviour
{
    void OnEnable() { Invoke("CheckIfAlive", 0.5f); }

    void CheckIfAlive() { Destroy(gameObject); }
}
