/*
 * Makes a visual tyre follow its parent WheelCollider. Each physics step it places the tyre at the
 * ground contact or at full suspension drop, then turns it for steering and rolling. It switches
 * the wheel's particle emitter on whenever the wheel slips sideways or forwards by more than 0.5.
 */
using UnityEngine;
[System.Serializable]
public  class tyreScript : MonoBehaviour
{
    private  float wheelRot;
    
    private  WheelCollider wheelCol;
     
    public virtual void Start()
    {
        wheelCol = (WheelCollider) transform.parent.GetComponent(typeof(WheelCollider));
    }
    
    public virtual void FixedUpdate()
    {
        RaycastHit hit;
        Vector3 wheelCentre = wheelCol.transform.TransformPoint(wheelCol.center);
        // The ray reaches as far as the suspension travel plus the wheel radius, so a miss means
        // the wheel hangs fully extended.
        if(Physics.Raycast(wheelCentre,-wheelCol.transform.up,out hit,wheelCol.suspensionDistance + wheelCol.radius)){
            // Lifts the tyre one radius above the hit point so its rim rests on the ground.
            transform.position = hit.point + (wheelCol.transform.up * wheelCol.radius);
        }
        else {
            transform.position = wheelCentre - (wheelCol.transform.up * wheelCol.suspensionDistance);
        }
        transform.rotation = transform.parent.transform.rotation * Quaternion.Euler(wheelRot,wheelCol.steerAngle,0);
        // rpm × 360° / 60 s = rpm × 6 degrees per second; for example 100 rpm spins the tyre 600°
        // a second.
        wheelRot += wheelCol.rpm * 6* Time.deltaTime;
        
        
        float slipAmount = 0.5f;
        WheelHit wheelHit;
        wheelCol.GetGroundHit(out wheelHit);
        // Sideways slip is checked first, and forward slip only when sideways slip is small;
        // either one over 0.5 turns the emitter on.
        if(Mathf.Abs(wheelHit.sidewaysSlip) > slipAmount){
            (wheelCol.GetComponentInChildren(typeof(ParticleEmitter)) as ParticleEmitter).emit = true;
        }
        else {
            if (Mathf.Abs(wheelHit.forwardSlip) > slipAmount){
                (wheelCol.GetComponentInChildren(typeof(ParticleEmitter)) as ParticleEmitter).emit = true;
            }
            else {
                (wheelCol.GetComponentInChildren(typeof(ParticleEmitter)) as ParticleEmitter).emit = false;
            }
        }
    }
}
