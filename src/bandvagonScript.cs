/*
 * Drives one vehicle's weapons and abilities from four flags that vehicleFireScript sets through
 * SendMessage each frame. Update turns each raised flag into an action once its cooldown and
 * resource check pass: a close-range dust blast, fireworks paid from ammo, a smoke screen and
 * crackler shells paid from fuel. Resources are read and spent through the vehicleState on the
 * same object. FixedUpdate drips smoke spheres while the smoke timer runs down. Start must find
 * vehicleState, because Start and Update use it without a null check.
 */
using UnityEngine;
[System.Serializable]
[AddComponentMenu("Cars/bandvagon")]
public  class bandvagonScript : MonoBehaviour
{
    public  Transform gun;
    
    public  Transform cursor;
    
    public  Rigidbody rocketProj;
    
    public  Rigidbody cracklerProj;
    
    public  GameObject smokeSphere;
    
    public  AudioClip smokeSound;
    
    private  vehicleState stateScript;
    
    /// <summary>
    /// Passed to the child cursorScript in Start as its aiming range.
    /// </summary>
    private  float aimRange = 15;
    
    /// <summary>
    /// Shared by the fireworks and crackler branches, so the two weapons share one 0.5 s cooldown
    /// rather than firing on separate clocks.
    /// </summary>
    private  float fireworkTime;
    private  float fireworkRate = 0.5f;
    private  float fireworkCost = 5;
    
    private  float sonicTime;
    private  float sonicRate = 0.5f;
    private  float sonicDam = 20;
    private  float sonicRange = 2;
    
    private  float cracklerCost = 20;
    
    /// <summary>
    /// Seconds of smoke left; FixedUpdate counts it down, and a new smoke cast is only allowed once
    /// it reaches zero.
    /// </summary>
    private  float smokeTime;
    private  float smokeCost = 20;
    
    public  bool priFire;
    
    public  bool secFire;
    
    public  bool priAbil;
    
    public  bool secAbil;
    
    public virtual void Start()
    {
        stateScript = GetComponent("vehicleState") as vehicleState;
        if (!stateScript){
            print("No state script found in ute");
        }
        // Each modifyArmour(10) call adds at most one armour piece, and only while hidden pieces
        // remain. Ten calls can therefore reveal up to ten pieces and bring armour up to 100.
        for (var i = 0; i < 10; i++){
            stateScript.modifyArmour(10);
        }
        (GetComponentInChildren(typeof(cursorScript)) as cursorScript).setRange(aimRange);
    }
    
    public virtual void Update()
    {
        if (priFire){
            if (Time.time > sonicTime + sonicRate){  //ut primar ability - dust attack
                sonicTime = Time.time;
                // Subtracting (0,-0.5,0) places the dust effect half a unit above the vehicle.
                Instantiate(Resources.Load("Emitters/Dusts/dustExplBigFast"),transform.position - new Vector3(0,-0.5f,0),Quaternion.identity);
                // Every collider within 2 units that isn't tagged Player is sent the damage. An
                // object with several colliders in range is hit once per collider.
                Collider[] list = Physics.OverlapSphere(transform.position,sonicRange);
                foreach (Collider c in list){
                    if (c.tag != "Player"){
                        c.SendMessage("takeDamage",sonicDam,SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
        if (secFire){
            // Fires at most every 0.5 s and only while ammo covers the cost of 5; with full ammo
            // of 100 that gives 20 shots.
            if ((Time.time > fireworkTime + fireworkRate) && (fireworkCost <= stateScript.getAmmo())){ //ut secondary ability - fireworks
                fireworkTime = Time.time;
                gunScript.mortarFire(gun,(cursor.GetComponent(typeof(cursorScript)) as cursorScript).getGroundPoint(),rocketProj);
                stateScript.modifyAmmo(-fireworkCost);
            }
        }
        if (secAbil){
            if ((smokeTime <= 0) && (smokeCost <= stateScript.getFuel())){ //smoke
                // Starts one second of smoke; the fuel cost of 20 is paid once, up front.
                smokeTime = 1;
                audio.PlayOneShot(smokeSound,10);
                stateScript.modifyFuel(-smokeCost);
            }
        }
        if (priAbil){ //ult primary ability - crackler
            if ((Time.time > fireworkTime + fireworkRate) && (cracklerCost <= stateScript.getFuel())){
                fireworkTime = Time.time;
                // Lobs a crackler shell at the cursor's ground point, charging fuel where
                // fireworks charge ammo.
                gunScript.mortarFire(gun,(cursor.GetComponent(typeof(cursorScript)) as cursorScript).getGroundPoint(),cracklerProj);
                stateScript.modifyFuel(-cracklerCost);
            }
        }
    }
    
    public virtual void FixedUpdate()
    {
        if (smokeTime > 0){
            smokeTime -= Time.deltaTime;
            // A sphere spawns only on steps where the remaining time is within 0.01 above a
            // multiple of 0.1, so the number of spheres depends on the fixed timestep.
            if (smokeTime % 0.1f < 0.01f){
                Instantiate(smokeSphere,transform.position,transform.rotation);
            
            }
        }
    }
    
    public virtual void OnCollisionEnter(Collision collision)
    {
        Collider coll = collision.collider;
        // Reports the impact speed as damage to whatever was hit, searching up its hierarchy for
        // an applyDamage receiver.
        coll.SendMessageUpwards("applyDamage",collision.relativeVelocity.magnitude,SendMessageOptions.DontRequireReceiver);
    }
    
    /// <summary>
    /// These start/end pairs are the SendMessage targets of vehicleFireScript, which calls one of
    /// each pair every frame.
    /// </summary>
    public virtual void primaryFire()
    {
        priFire = true;
    }
    
    public virtual void endPF()
    {
        priFire = false;
    }
    
    public virtual void secondaryFire()
    {
        secFire = true;
    }
    
    public virtual void endSF()
    {
        secFire = false;
    }
    
    public virtual void primaryAbility()
    {
        priAbil = true;
    }
    
    public virtual void endPA()
    {
        priAbil = false;
    }
    
    public virtual void secondaryAbility()
    {
        secAbil = true;
    }
    
    public virtual void endSA()
    {
        secAbil = false;
    }
}
