/*
 * Keeps the object holding this component alive when scenes load.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {
    private void Awake()
    {
        DontDestroyOnLoad(this);
    }
}
