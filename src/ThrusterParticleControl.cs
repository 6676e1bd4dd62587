/*
 * Scales thruster particle start sizes by separate power values for the left and right sides.
 * Start records each particle system's constant start size per thruster set and side.
 * SetThrusterPower multiplies those recorded sizes, so repeated calls do not compound; it relies
 * on Start having filled the arrays first.
 */
using UnityEngine;

public class ThrusterParticleControl : MonoBehaviour {
    [SerializeField]
    private ThrusterInfo[] trusterInfos;

    private float[][] LeftThrusterOriginalSize;
    private float[][] RightThrusterOriginalSize;

    private void Start() {
        int thrusterSet = trusterInfos.Length;

        LeftThrusterOriginalSize = new float[thrusterSet][];

        for (int i = 0; i < thrusterSet; i++) {
            int thrusterLength = trusterInfos[i].LeftThrusterParticles.Length;
            LeftThrusterOriginalSize[i] = new float[thrusterLength];
            for (int j = 0; j < thrusterLength; j++) {
                // Only startSize.constant is read, so the recorded value is the constant start
                // size.
                LeftThrusterOriginalSize[i][j] = trusterInfos[i].LeftThrusterParticles[j].main.startSize.constant;
            }
        }

        RightThrusterOriginalSize = new float[thrusterSet][];
        for (int i = 0; i < thrusterSet; i++) {
            int thrusterLength = trusterInfos[i].RightThrusterParticles.Length;
            RightThrusterOriginalSize[i] = new float[thrusterLength];
            for (int j = 0; j < thrusterLength; j++) {
                RightThrusterOriginalSize[i][j] = trusterInfos[i].RightThrusterParticles[j].main.startSize.constant;
            }
        }
    }

    public void SetThrusterPower(float leftThrusterPower, float rightThrusterPower) {
        for (int i = 0; i < trusterInfos.Length; i++) {
            SetPower(trusterInfos[i].LeftThrusterParticles, LeftThrusterOriginalSize[i], leftThrusterPower);
            SetPower(trusterInfos[i].RightThrusterParticles, RightThrusterOriginalSize[i], rightThrusterPower);
        }
    }

    private void SetPower(ParticleSystem[] thrusterParticles, float[] originalSize, float power) {
        for (int i = 0; i < thrusterParticles.Length; i++) {
            ParticleSystem.MainModule m = thrusterParticles[i].main;
            // Example: an original size of 2 with power 0.5 sets the multiplier to 1, and power 0
            // sets it to 0; originalSize must line up index by index with thrusterParticles, as
            // filled in Start.
            m.startSizeMultiplier = originalSize[i] * power;
        }
    }
}

[System.Serializable]
public class ThrusterInfo {
    public ParticleSystem[] LeftThrusterParticles;
    public ParticleSystem[] RightThrusterParticles;
}
