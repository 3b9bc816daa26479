/*
 * Keeps four particle systems idle until the object is clicked, then crossfades to a crumble
 * animation and starts all four. A click counts only when a main-camera ray within 100 units hits
 * a collider tagged Select.
 */
using UnityEngine;

public class sand : MonoBehaviour
{
    public ParticleSystem SandExplosion;
    public ParticleSystem SandExplosion2;
    public ParticleSystem SandExplosion3;
    public ParticleSystem SandExplosion4;

    public virtual void Start()
    {
        // Stopping the systems at start keeps them from playing before any click.
        SandExplosion.Stop();
        SandExplosion2.Stop();
        SandExplosion3.Stop();
        SandExplosion4.Stop();
    }

    public virtual void OnMouseOver()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 100) && hit.collider.gameObject.tag == "Select")
            {
                GetComponent<Animation>().CrossFade("Sand_man_crumble");
                SandExplosion.Play();
                SandExplosion2.Play();
                SandExplosion3.Play();
                SandExplosion4.Play();
            }
        }

    }
}
