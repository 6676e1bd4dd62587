/*
 * Pauses a particle system and hides its child renderers while a single culling sphere is outside
 * the main camera's view, and resumes them when the sphere comes back into view. OnEnable gathers
 * the renderers under target the first time it runs. SetCullingGroup must then be called with a
 * viewer to create the CullingGroup, after which Unity's onStateChanged callback drives Cull.
 * Disabling the component turns the group off and forces the particles to play and the renderers
 * back on.
 */
using UnityEngine;

public class CustomParticleCulling : MonoBehaviour
{
    public float cullingRadius = 10f;
    public ParticleSystem target;

    private CullingGroup m_CullingGroup;
    private Renderer[] m_ParticleRenderers;

    private void OnEnable()
    {
        if (m_ParticleRenderers == null)
        {
            m_ParticleRenderers = target.GetComponentsInChildren<Renderer>();
        }

        if (m_CullingGroup != null)
            m_CullingGroup.enabled = true;
    }

    public void SetCullingGroup(Transform viewer) {
        if (m_CullingGroup == null)
        {
            m_CullingGroup = new CullingGroup();
            m_CullingGroup.targetCamera = Camera.main;
            // The sphere centre is taken once from viewer.position, and nothing in this class
            // moves it afterwards.
            m_CullingGroup.SetBoundingSpheres(new BoundingSphere[] { new BoundingSphere(viewer.position, cullingRadius) })  ;
            m_CullingGroup.SetBoundingSphereCount(1);
            m_CullingGroup.onStateChanged += OnStateChanged;
            // Applies the current visibility right away, because onStateChanged reports only
            // changes and would otherwise leave the first state unapplied.
            Cull(m_CullingGroup.IsVisible(0));
        }

        m_CullingGroup.enabled = true;
    }

    private void OnDisable()
    {
        if (m_CullingGroup != null)
            m_CullingGroup.enabled = false;
        target.Play(true);
        SetRenderers(true);
    }

    private void OnDestroy()
    {
        if (m_CullingGroup != null)
            m_CullingGroup.Dispose();
    }

    private void OnStateChanged(CullingGroupEvent sphere)
    {
        Cull(sphere.isVisible);
    }

    private void Cull(bool visible)
    {
        if (visible)
        {
            target.Play(true);
            SetRenderers(true);
        }
        else 
        {
            target.Pause(true);
            SetRenderers(false);
        }
    }

    void SetRenderers(bool enable)
    {
        foreach(Renderer r in m_ParticleRenderers)
        {
            r.enabled = enable;
        }
    }

    private void OnDrawGizmos()
    {
        if(enabled)
        {
            Color color = Color.yellow;
            // The wire sphere is gray while the culling sphere is out of view, and yellow
            // otherwise, including before any group exists; it is drawn at this transform's
            // position, not at the sphere centre.
            if(m_CullingGroup != null )
            {
                if(!m_CullingGroup.IsVisible(0) )
                {
                    color = Color.gray;
                }
            }
            Gizmos.color = color;
            Gizmos.DrawWireSphere(transform.position, cullingRadius);
        }
    }
}
