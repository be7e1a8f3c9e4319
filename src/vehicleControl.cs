/*
 * Drives a wheeled rigidbody from player input or from fields set by other code. Each physics step
 * reads input when enabled, may override steering to veer away from obstacles found by a sphere
 * cast along the velocity, then sets motor, brake, steer and friction on the wheel colliders. The
 * wheelsC array is indexed by the FL…MR constants, and the middle pair is used only when more than
 * four wheels are given. LateUpdate holds the yaw steady while no steering is applied.
 */
using UnityEngine;
[System.Serializable]
public  class vehicleControl : MonoBehaviour
{
    public  WheelCollider[] wheelsC;
    
    /// <summary>
    /// Lowered by this amount from the rigidbody's centre of mass in Start.
    /// </summary>
    public  float CoM = 0.3f;
    
    /// <summary>
    /// Left at its default of 0, so element 0 of wheelsC is the front-left wheel.
    /// </summary>
    private readonly int FL;
    
    private readonly int FR = 1;
    
    private readonly int BL = 2;
    
    private readonly int BR = 3;
    
    private readonly int ML = 4;
    
    private readonly int MR = 5;
    
    public  float EngineTorque = 150f;
    
    private  float EngineRPM;
    
    private  Vector3 currentRotation;
    
    public  float accel;
    
    public  float steer;

    public  bool handbrake;
    
    /// <summary>
    /// When false, accel, steer and handbrake are left for other scripts to set.
    /// </summary>
    public  bool getInput = true;
    
    public virtual void SetUserInput(bool enabled)
    {
        getInput = enabled;
    }
    
    public virtual void Start()
    {
        Vector3 centerOfMass = rigidbody.centerOfMass;
        centerOfMass.y -= CoM;
        rigidbody.centerOfMass = centerOfMass;
        currentRotation = new Vector3(transform.localEulerAngles.x,transform.localEulerAngles.y,transform.localEulerAngles.z);
    }
    
    public virtual void FixedUpdate()
    {
        // Drag grows with speed; at 25 m/s drag is 1, at 50 m/s it is 2.
        rigidbody.drag = rigidbody.velocity.magnitude/25;
        if (getInput){
            accel = Input.GetAxis("accel");
            steer = Input.GetAxis("steer");
            handbrake = Input.GetButton("handbrake");
        }
        
        RaycastHit hit;
        // Only layer 9 is tested. The last hit point and normal are kept until evasion ends.
        if (Physics.SphereCast(transform.position,sphereRadius,rigidbody.velocity,out hit,veerRange,1 << 9)){
            
            hitPoint = hit.point;
            hitNorm = hit.normal;
            bIsEvading = true;
        }
        
        
        
        if (bIsEvading){
            // The velocity is reflected off the obstacle surface, and the side that reflection
            // points to decides the steering direction.
            var reflection = Vector3.Reflect(rigidbody.velocity,-hitNorm);
            if (debug){
                Debug.DrawLine(transform.position,hitPoint,Color.red);
                Debug.DrawLine(hitPoint,hitPoint + reflection,Color.green);
                Debug.DrawLine (hitPoint,hitPoint + hitNorm,Color.blue);
                print(reflection + " " + hitPoint);
            }
            var distFromHit = (hitPoint-transform.position).magnitude;
            
            if (Vector3.Dot(transform.right,reflection) > 0){
                // Overrides any input steering with a fixed ±2 while evading.
                steer = steerFactor;
            }
            else {
                steer = -steerFactor;
            }
            var angleToPoint = NoYAngle(rigidbody.velocity,hitPoint- transform.position);
            
            // Evasion ends once the car is at least 18.75 units (15 × 1.25) from the hit point, or
            // heading 60° or more away from it on the horizontal plane.
            if ((distFromHit >= veerRange*1.25f) || !(angleToPoint < 60)){
                bIsEvading = false;
                handbrake = false;
            }
        }
        
        
        
        // Drives while accel agrees with the direction of motion along transform.forward (with a 2
        // m/s tolerance); otherwise the back wheels brake, so reversing input first stops the car.
        if ((Vector3.Dot(rigidbody.velocity,transform.forward) > -2 && accel >= 0) || (Vector3.Dot(rigidbody.velocity,transform.forward) < 2 && accel <= 0)){
            wheelsC[BL].motorTorque = EngineTorque * accel;
            wheelsC[BR].motorTorque = EngineTorque * accel;
            wheelsC[BL].brakeTorque = 0;
            wheelsC[BR].brakeTorque = 0;
        }
        else {
            wheelsC[BL].motorTorque = 0;
            wheelsC[BR].motorTorque = 0;
            wheelsC[BL].brakeTorque = 200;
            wheelsC[BR].brakeTorque = 200;
        }
        // The base steering angle is steer × 5 degrees.
        wheelsC[FL].steerAngle = steer*5;
        wheelsC[FR].steerAngle = steer*5;
        
        // Below 15 m/s the angle grows as speed drops; with steer 1 at 5 m/s it is 5 + 10 = 15°,
        // and at rest it is 20°.
        if (rigidbody.velocity.magnitude < 15){
            wheelsC[FL].steerAngle += steer * (15 - rigidbody.velocity.magnitude);
            wheelsC[FR].steerAngle += steer * (15 - rigidbody.velocity.magnitude);
        }
        
        // WheelFrictionCurve is a struct, so each assignment copies it. Changing stiffness between
        // assignments gives each wheel its own value.
        WheelFrictionCurve friction = new WheelFrictionCurve();
        friction.extremumSlip = 1;
        friction.extremumValue = 20000;
        friction.asymptoteSlip = 2;
        friction.asymptoteValue = 10000;
        WheelHit lwheelHit;
        wheelsC[BL].GetGroundHit(out lwheelHit);
        
        // Drift mode: only the rear-left wheel's sideways slip is read, and only a positive value
        // above 0.1 counts. The added torque stacks on the brake torque already set this step.
        if (handbrake && lwheelHit.sidewaysSlip > 0.1f && rigidbody.velocity.magnitude > 0.5f){
            friction.stiffness = 0.02f;
            wheelsC[BL].brakeTorque += 150;
            wheelsC[BR].brakeTorque += 150;
            wheelsC[BL].sidewaysFriction = friction;
            wheelsC[BR].sidewaysFriction = friction;
            friction.stiffness = 0.03f;
            wheelsC[FL].sidewaysFriction = friction;
            wheelsC[FR].sidewaysFriction = friction;
            friction.stiffness = 0.02f;
            wheelsC[BL].forwardFriction = friction;
            wheelsC[BR].forwardFriction = friction;
            wheelsC[FL].forwardFriction = friction;
            wheelsC[FR].forwardFriction = friction;
        }
        else if (handbrake){
            friction.stiffness = 0.4f;
            wheelsC[BL].brakeTorque += 200;
            wheelsC[BR].brakeTorque += 200;
            wheelsC[BL].sidewaysFriction = friction;
            wheelsC[BR].sidewaysFriction = friction;
            friction.stiffness = 0.6f;
            wheelsC[FL].sidewaysFriction = friction;
            wheelsC[FR].sidewaysFriction = friction;
            
            friction.stiffness = 0.4f;
            wheelsC[BL].forwardFriction = friction;
            wheelsC[BR].forwardFriction = friction;
            wheelsC[FL].forwardFriction = friction;
            wheelsC[FR].forwardFriction = friction;
        }
        else {
            // With no handbrake, every wheel, including any middle ones, returns to normal grip.
            foreach (WheelCollider _wheelC in wheelsC){
                friction.stiffness = 0.8f;
                _wheelC.sidewaysFriction = friction;
                friction.stiffness = 0.5f;
                _wheelC.forwardFriction = friction;
            }
        }
        
        if (audio){
            // Engine pitch follows the front-left wheel; 500 rpm gives 500/1000 × 2 + 1 = 2.
            audio.pitch = Mathf.Abs(wheelsC[FL].rpm)/1000 *2+ 1;
        }
        // Middle wheels copy the rear pair's braking and friction, but no motor torque.
        if (wheelsC.Length > 4){
            wheelsC[ML].brakeTorque = wheelsC[BL].brakeTorque;
            wheelsC[MR].brakeTorque = wheelsC[BR].brakeTorque;
            wheelsC[ML].sidewaysFriction = wheelsC[BL].sidewaysFriction;
            wheelsC[MR].sidewaysFriction = wheelsC[BR].sidewaysFriction;
            wheelsC[ML].forwardFriction = wheelsC[BL].forwardFriction;
            wheelsC[MR].forwardFriction = wheelsC[BR].forwardFriction;
        }
    }
    
    public virtual void Awake()
    {
        currentRotation = new Vector3(transform.localEulerAngles.x,transform.localEulerAngles.y,transform.localEulerAngles.z);
    }
    
    public virtual void LateUpdate()
    {
        // While steer is zero, the stored yaw is restored; otherwise the current yaw is saved for
        // the next time steering stops.
        if (steer == 0){
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x,
                                                    currentRotation.y,
                                                transform.localEulerAngles.z);
        }
        else {
            currentRotation.y = transform.localEulerAngles.y;
        }
    }
    
    /// <summary>
    /// Returns the angle in degrees between j and k after flattening both to the XZ plane; for
    /// (1,0,0) and (1,5,1) the result is 45°. The clamp keeps rounding from pushing the cosine
    /// outside Acos's range.
    /// </summary>
    public virtual float NoYAngle(Vector3 j,Vector3 k)
    {
        j.y = 0;
        k.y = 0;
        return 180*Mathf.Acos(Mathf.Clamp(Vector3.Dot(j,k)/(j.magnitude*k.magnitude), -1f, 1f))/Mathf.PI;
    }
    
    private  Vector3 hitPoint;
    
    private  Vector3 hitNorm;
    
    private  bool bIsEvading;
    
    private  float steerFactor = 2;
    
    public  float sphereRadius = 2;
    
    public  float veerRange = 15;
    
    public  bool debug;
}
