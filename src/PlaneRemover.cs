/*
 * Destroys its own game object itsLifetime seconds after Start runs.
 */
using UnityEngine;

[System.Serializable]
public class PlaneRemover : MonoBehaviour
{
    public float itsLifetime;
    public virtual void  Start()
    {
        Destroy(this.gameObject,itsLifetime);
    }
}
