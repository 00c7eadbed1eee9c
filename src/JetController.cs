using UnityEngine;

/// <summary>
/// Turns the particle jet and its two sounds on and off together.
/// </summary>
[System.Serializable]
public class JetController : MonoBehaviour
{
    private ParticleEmitter itsEmitter;
    private AudioSource itsAudio0;
    private ConcurrentAudio itsAudio1;
    public virtual void  Start()
    {
        Transform transform= default(Transform);
        transform = this.transform;
        // Requires children named "JetEmitter", "FireSound" and "JetSound"; a missing one leaves a
        // null that StartJet will hit.
        itsEmitter = transform.Find("JetEmitter").particleEmitter;
        itsAudio0 = transform.Find("FireSound").audio;
        itsAudio1 = transform.Find("JetSound").GetComponent<ConcurrentAudio>();
    }


    public virtual void  StartJet()
    {
        itsEmitter.emit = true;
        itsAudio0.Play();
        itsAudio1.PlayAudio(0f);
    }


    public virtual void  StopJet()
    {
        itsEmitter.emit = false;
        itsAudio0.Stop();
        itsAudio1.StopAudio(0f);
    }
}
