/*
 * Fades a renderer's material to partial transparency and back. Enter saves the original shader
 * and color and swaps in Transparent/Diffuse. While fading out, Update lowers alpha by 0.05 per
 * frame toward 0.3. After Exit, Update raises alpha again, and once it reaches 0.8 it restores the
 * saved shader and color and removes this component.
 */
using UnityEngine;

public class AutoTransparent : MonoBehaviour
{
    private Shader  m_OldShader = null;
    private Color   m_OldColor = Color.black;
    private const float m_TargetTransparancy = 0.3f;
    private const float m_FallOff = 0.05f;
    bool fadeOut = false;


    public void Enter()
    {
        fadeOut = true;

        // Only the first Enter saves the originals, so a repeated Enter keeps the real starting
        // shader rather than the transparent one.
        if (null == m_OldShader)
        {
            m_OldShader = GetComponent<Renderer>().material.shader;
            m_OldColor = GetComponent<Renderer>().material.color;

            GetComponent<Renderer>().material.shader = Shader.Find("Transparent/Diffuse");
        }
    }

    public void Exit()
    {
        fadeOut = false;
    }

    void Update()
    {
        if (fadeOut)
        {
            Color cur_color = GetComponent<Renderer>().material.color;
            if (cur_color.a > m_TargetTransparancy)
                cur_color.a -= m_FallOff;
            GetComponent<Renderer>().material.color = cur_color;
        }
        else
        {
            Color cur_color = GetComponent<Renderer>().material.color;
            //逐渐过渡到完全不透明

            if (cur_color.a <= m_OldColor.a)
                cur_color.a += m_FallOff;
            GetComponent<Renderer>().material.color = cur_color;

            if (cur_color.a >= 0.8f)
            {
                // If Enter was never called, nothing was saved, so the component only removes
                // itself.
                if (null != m_OldShader)
                {
                    GetComponent<Renderer>().material.shader = m_OldShader;
                    GetComponent<Renderer>().material.color = m_OldColor;
                }
                Destroy(this);
            }
        }
    }
}
