/*
 * Scrolls the renderer's main texture diagonally every frame by m_ScrollSpeed times the frame
 * time. Start subscribes to the shared UpdateUtil.OnUpdate event, and DisposeSelf unsubscribes and
 * destroys the material.
 */
using Altetia.Core;
using Altetia.Events;
using Altetia.Util;
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class AnimatedTexture : KMonoBehaviour {

    [SerializeField]
    float m_ScrollSpeed;

    Material m_Material;

    Vector2 m_Offset = new Vector2();
    public override void Start()
    {
        base.Start();
        // Reading Renderer.material gives this renderer its own material instance, which is why
        // DisposeSelf destroys it.
        m_Material = GetComponent<Renderer>().material;
        UpdateUtil.OnUpdate += HandleOnUpdate;
    }

    protected override void DisposeSelf()
    {
        UpdateUtil.OnUpdate -= HandleOnUpdate;
        Destroy(m_Material);
        m_Material = null;
        base.DisposeSelf();
    }

    private void HandleOnUpdate(object _sender, UpdateEventArgs _e)
    {
        float _deltaTimeOffset = Time.deltaTime * m_ScrollSpeed;
        m_Offset.x += _deltaTimeOffset;
        m_Offset.y += _deltaTimeOffset;
        m_Material.SetTextureOffset("_MainTex", m_Offset);
    } 

}
