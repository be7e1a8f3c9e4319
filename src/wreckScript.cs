/*
 * Darkens a wreck to a quarter grey, removes it after five seconds, and leaves a dust burst where
 * it stood when it is destroyed.
 */
using UnityEngine;
[System.Serializable]
public  class wreckScript : MonoBehaviour
{
    public virtual void Start()
    {
        Destroy(gameObject,5);
        Color C = new Color(0.25f,0.25f,0.25f);
        renderer.material.SetColor("_Color",C);
    }
    
    public virtual void OnDestroy()
    {
        Instantiate(Resources.Load("Emitters/Dusts/dustExplBigFast"),transform.position,transform.rotation);
    }
}
