/*
 * Switches a jet effect on and off through three child objects found by name in Start: a particle
 * emitter, a fire sound and a ConcurrentAudio jet sound. Start must have run before StartJet or
 * StopJet is called.
 */
using UnityEngine;

[System.Serializable]
public class JetController : MonoBehaviour
{
    private ParticleEmitter itsEmitter;
    private AudioSource itsFireSound;
    private ConcurrentAudio itsJetSound;
    public virtual void  Start()
    {
        itsEmitter = transform.Find("JetEmitter").particleEmitter;
        itsFireSound = transform.Find("FireSound").audio;
        itsJetSound = transform.Find("JetSound").GetComponent<ConcurrentAudio>();
    }


    public virtual void  StartJet()
    {
        itsEmitter.emit = true;
        itsFireSound.Play();
        itsJetSound.PlayAudio(0f);
    }


    public virtual void  StopJet()
    {
        itsEmitter.emit = false;
        itsFireSound.Stop();
        itsJetSound.StopAudio(0f);
    }
}
