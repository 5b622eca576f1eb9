/*
 * Drives a web's particle emitter from its combo level and returns the matching web colour; it
 * stays silent until SetLevel gets a level above 0.
 */
using UnityEngine;

public class WebParticles : MonoBehaviour {
    ParticleEmitter particleEmitter;
    Transform myTransform;

    void Start() {
        particleEmitter = GetComponent<ParticleEmitter>();
        myTransform = transform;
        particleEmitter.minEmission = particleEmitter.maxEmission = 0;
    }

    public Color SetLevel(int level) {
        particleEmitter.minSize = 2;
        particleEmitter.maxSize = 4 + level;
        particleEmitter.minEmission = level * 2;
        particleEmitter.maxEmission = level * 4;
        // Level 0 emits nothing with sizes 2 to 4, while level 3 emits 6 to 12 with sizes 2 to 7.
        // The colour moves from white to webMaxYellow by level/5, and Color.Lerp clamps, so level
        // 5 and above give full yellow.
        return Color.Lerp(Color.white, Settings.Main.webMaxYellow, level / 5f);
    }

    public void Clear() {
        particleEmitter.ClearParticles();
    }

    public void SetLength(float length, bool extendsRight) {
        // Particle lifetime grows with length; for example, 400 gives 2. The emitter sits at the
        // middle, to the right or left of the origin.
        float energy = length / 200;
        particleEmitter.minEnergy = particleEmitter.maxEnergy = energy;
        if (extendsRight)
            myTransform.localPosition = new Vector3(length / 2, 0, myTransform.localPosition.z);
        else
            myTransform.localPosition = new Vector3(-length / 2, 0, myTransform.localPosition.z);
    }

    public void SetPosition(Vector2 CenterPoint) {
        myTransform.position = new Vector3(CenterPoint.x, CenterPoint.y, myTransform.position.z);
    }

    public void SetDegree(float degrees) {
        myTransform.rotation = Quaternion.AngleAxis(degrees, Vector3.forward);
    }
}
