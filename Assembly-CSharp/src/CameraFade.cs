using System.Collections;
using UnityEngine;
/// <summary>
/// This script controls the fading on of the screen at the start of the scene.
/// </summary>
public class CameraFade : MonoBehaviour
{
    /// <summary>
    /// The length of the fade-
    /// </summary>
    public float fadeTime = 0.5f;
    
    /// <summary>
    /// The color of the fade.
    /// </summary>
    public Color fadeColor = new Color(0.01f, 0.01f, 0.01f, 1);
       
    /// <summary>
    /// THe material used to fade the screen.
    /// </summary>
    private Material fadeMaterial;
    
    /// <summary>
    /// Boolean to determine whether the screen is fading.
    /// </summary>
    private bool isFading;

    /// <summary>
    /// Instruction to wait until the end of the frame between fade steps.
    /// </summary>
    private YieldInstruction fadeInstruction = new WaitForEndOfFrame();
    
    /// <summary>
    /// Reference to the fade in coroutine.
    /// </summary>
    private Coroutine fadeIn;
    
    /// <summary>
    /// Reference to the fade out coroutine.
    /// </summary>
    private Coroutine fadeOut;

    /// <summary>
    /// This function executes on awake.
    /// </summary>
    void Awake()
    {
        // Create the fadeMaterial.
        fadeMaterial = new Material(Shader.Find("NIMSPro3/Unlit Transparent Color"));
    }

    /// <summary>
    /// This method fades the screen in.
    /// </summary>
    public void FadeInScene()
    {
        fadeIn = StartCoroutine(FadeIn());
    }

    /// <summary>
    /// This method fades the screen out.
    /// </summary>
    public void FadeOutScene()
    {
        fadeOut = StartCoroutine(FadeOut());
    }

    /// <summary>
    /// This method fades the screen in.
    /// </summary>
    /// <returns>
    /// Returns instructions for working with time related commands 
    /// when the fade in coroutine is called.
    /// </returns>
    IEnumerator FadeIn()
    {
        // Stops any running fade out so the two coroutines do not both write the material colour.
        if (fadeOut != null)
            StopCoroutine(fadeOut);
                   
        Debug.Log("fade in");
        float elapsedTime = 0.0f;
        fadeMaterial.color = fadeColor;
        Color color = fadeColor;
        isFading = true;
        while (elapsedTime < fadeTime)
        {
            yield return fadeInstruction;
            elapsedTime += Time.deltaTime;
            // Alpha goes from 1 to 0 over fadeTime; with 0.5 s and a 0.1 s frame, the first step
            // gives 0.8.
            color.a = 1.0f - Mathf.Clamp01(elapsedTime / fadeTime);
            fadeMaterial.color = color;
        }
        // The quad stops drawing once the fade in ends, which leaves the scene fully visible.
        isFading = false;
    }

    /// <summary>
    /// This method fades the screen out.
    /// </summary>
    /// <returns>
    /// Returns instructions for working with time related commands 
    /// when the fade out coroutine is called.
    /// </returns>
    IEnumerator FadeOut()
    {
        // Stops any running fade in so the two coroutines do not both write the material colour.
        if (fadeIn != null)
            StopCoroutine(fadeIn);
        
        Debug.Log("fade out");
        float elapsedTime = 0.0f;
        Color color = fadeColor;
        color.a = 0.0f;
        fadeMaterial.color = color;
        isFading = true;
        while (elapsedTime < fadeTime)
        {
            yield return fadeInstruction;
            elapsedTime += Time.deltaTime;
            // Alpha goes from 0 to 1 over fadeTime.
            color.a = Mathf.Clamp01(elapsedTime / fadeTime);
            fadeMaterial.color = color;
        }

        // isFading stays true, so the opaque quad keeps covering the screen until a fade in is
        // started.
        fadeMaterial.color = fadeColor;
    }

    /// <summary>
    /// This method draws the fade quad after the camera has rendered the scene.
    /// </summary>
    void OnPostRender()
    {
        // OnPostRender only runs when this component is on a camera.
        if (isFading)
        {
            Debug.Log("isFading");
            // Set the first Shader Pass of the Material as the active pass.
            fadeMaterial.SetPass(0);

            // Draw a quad on the fadeMaterial.
            GL.PushMatrix();
            // Orthographic 0..1 coordinates make the quad cover the whole viewport.
            GL.LoadOrtho();
            GL.Color(fadeMaterial.color);
            GL.Begin(GL.QUADS);
            GL.Vertex3(0f, 0f, 0f);
            GL.Vertex3(0f, 1f, 0f);
            GL.Vertex3(1f, 1f, 0f);
            GL.Vertex3(1f, 0f, 0f);
            GL.End();
            GL.PopMatrix();
        }
    }

    /// <summary>
    /// This method destroys the material used to fade the screen after the scene ends.
    /// </summary>
    void OnDestroy()
    {
        if (fadeMaterial != null)
            Destroy(fadeMaterial);

        // Clear the coroutine references.
        fadeIn = null;
        fadeOut = null;
    }
}
