/*
 * After the camera renders, draws a full-screen quad over the image in the fade material's color.
 */
using UnityEngine;

public class ScreenFadeControl : MonoBehaviour 
{
    public Material fadeMaterial = null;

    void OnPostRender()
    {
        if (!fadeMaterial) 
        {
            return;
        }
    
        fadeMaterial.SetPass(0);
        GL.PushMatrix();
        // LoadOrtho maps 0 to 1 onto the screen, so the four vertices cover the whole view.
        GL.LoadOrtho();
        GL.Color(fadeMaterial.color);
        GL.Begin(GL.QUADS);
        GL.Vertex3(0, 0, -12);
        GL.Vertex3(0, 1, -12);
        GL.Vertex3(1, 1, -12);
        GL.Vertex3(1, 0, -12);
        GL.End();
        GL.PopMatrix();
    }
}
