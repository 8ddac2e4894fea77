/*
 * Every frame, samples the audio source's frequency spectrum and emits particles in proportion to
 * each band's strength, so louder sound yields more particles.
 */
using UnityEngine;

[RequireComponent (typeof(ParticleSystem))]
public class EmitOnSoundVolume : MonoBehaviour
{
    ParticleSystem particleSys;
    public AudioSource aSource;
    public int channel;
    float[] spectrum = new float[256];
    public float ValMultiply = 1000f;
    
    void Start ()
    {
        particleSys = GetComponent<ParticleSystem>();
    }
	
	void Update ()
    {
        aSource.GetSpectrumData(spectrum, channel, FFTWindow.Rectangular);
        // Bins 1 to 254 are used, skipping the first and last; for example, a bin value of 0.003
        // times 1000 rounds to 3 particles.
        for (int i = 1; i < spectrum.Length - 1; i++)
        {
            int scaleValue = Mathf.RoundToInt(spectrum[i] * ValMultiply);

            particleSys.Emit(scaleValue);
        }

    }

}
