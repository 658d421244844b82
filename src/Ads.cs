/*
 * Empty MonoBehaviour with an explicit parameterless constructor and no other behaviour.
 */
using UnityEngine;

public class Ads : MonoBehaviour 
{
    public Ads()
    {

    }
}
