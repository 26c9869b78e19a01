/*
 * Runs a timed alpha ramp and calls a callback once when it ends. Activate starts the ramp, and
 * Update advances it each frame until it finishes.
 */
using UnityEngine;

public class FadeTransition : MonoBehaviour
{
    public Texture fadeTexture;
    public float fadeTime;
    public Color fadeColor;
    public float alphaFrom;
    public float alphaTo;
    private NumericProcess numericProcess;
    public bool startOnAwake;

    private AfterFadeCallback afterFade;
    private bool fading;

    void Awake()
    {
        // The ramp is built from these fixed values, so values assigned to the fields afterwards
        // do not change it.
        alphaFrom = 0.0f;
        alphaTo = 1.0f;
        fadeTime = 0.75f;
        numericProcess = new NumericProcess(alphaFrom, alphaTo, fadeTime);
        // Starts finished; the callback only fires after a fade started by Activate.
        numericProcess.ForceEnd();
        if (startOnAwake)
        {
            Activate();
        }
    }

    public void Activate()
    {
        numericProcess.Reset(1);
        // Marks that a callback is owed once the ramp finishes.
        fading = true;
    }

    void Update()
    {
        if (numericProcess == null)
        {
            return;
        }

        if (numericProcess.IsFinished())
        {
            if (fading)
            {
                fading = false;
                if (afterFade != null)
                {
                    // Runs once after the fade ends.
                    afterFade();
                }
            }
        }
        else
        {
            numericProcess.Update();
        }
    }

    public delegate void AfterFadeCallback();

    public void SetAfterFadeCallback(AfterFadeCallback callback)
    {
        afterFade = callback;
    }
}
